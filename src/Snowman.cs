/*
 * Holds a single public snowman GameObject reference and defines no behaviour.
 */
using UnityEngine;

public class Snowman : MonoBehaviour {

	public GameObject snowman;

}
