using System;
using UnityEngine;

[Serializable]
public class CoinDozerPlatform
{
    // Is this a pro version.
    [SerializeField]
    public bool m_pro = false;

    // Which phone platform is this for?
    [SerializeField]
    public Platform m_platform = Platform.Ios;

    public bool is_correct_platform()
    {
        // Returns true only when both the phone platform and the pro flag match the running build.
        if (Platforms.platform == m_platform && CoinDozerPlatforms.IsPro == m_pro)
            return true;

        return false;
    }
}
