/*
 * Survives scene loads and forwards app pause, resume and quit events to Umeng analytics.
 */
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this.transform.gameObject);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause){
            Umeng.Analytics.onPause();
        }else{
            Umeng.Analytics.onResume();
        }
    }
 
    private void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
