using UnityEngine;

/// <summary>
/// Sign-in to the platform's game service, through Social.
/// </summary>
public class GPGSMgr
{
    public static GPGSMgr single = new GPGSMgr();

    public static bool isLogin = false;

    public void InitializeGPGS()
    {
        Social.localUser.Authenticate((bool bSuccess) => isLogin = bSuccess);
    }
}
