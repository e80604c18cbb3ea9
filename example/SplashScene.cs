using UnityEngine;

// What the Splash scene file holds (build index 0): the camera, the Play Games sign-in with its logo,
// info text and database object, and the Facebook SDK check.
static class SplashScene
{
    public static void Create()
    {
        GameScene.MainCamera();
        GooglePlay googlePlay = Build.Add<GooglePlay>("GooglePlay");
        googlePlay.logo = Build.SpriteObj("logo", null).gameObject;
        googlePlay.logo.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        googlePlay.info = Build.Text("info", googlePlay.gameObject);
        googlePlay.database = Build.Obj("database", null, false);
        googlePlay.database.AddComponent<DBManager>().txtMsg = Build.Text("txtMsg", googlePlay.database);
        Build.Add<FBCheck>("FBCheck");
    }
}
