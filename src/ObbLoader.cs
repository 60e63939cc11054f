/*
 * Ensures the Android expansion (OBB) file is in place. Unless CheckForObbOnStart reports it as
 * present, Load downloads it with WWW and reports progress to the caller. It then writes the bytes
 * under the expansion directory and relaunches the game through a restarter activity. Failures go
 * to onError, or to the Unity error log when no handler is given.
 */
using System.Collections;
using com.torvinex.wolf;
using UnityEngine;

public static class ObbLoader
{
	public static IEnumerator Load(System.Action<float> onProgress, System.Action<string> onError)
    {
        // A true result means no download is needed, so the coroutine ends with no progress
        // callbacks and no restart.
        if (CheckForObbOnStart())
        {
            yield break;
        }
        string obbPath = string.Empty;
        WWW hwwwForObb = null;
        if (hwwwForObb == null)
        {
            try
            {
                hwwwForObb = new WWW(obbPath);
            }
            catch (System.Exception e)
            {
                if (onError != null)
                {
                    onError(e.Message);
                }
                else
                {
                    Debug.LogError(e.Message);
                }
                yield break;
            }

            // Progress is polled every 0.2 seconds rather than every frame. onProgress is invoked
            // without a null check, so callers must always supply it.
            while (hwwwForObb != null && !hwwwForObb.isDone)
            {
                yield return new WaitForSeconds(0.2f);
                if (hwwwForObb != null)
                {
                    onProgress(hwwwForObb.progress);
                }
            }
        }

        // The restart below runs on this path too, one second after the error has been reported.
        if (hwwwForObb.error != null)
        {
            Debug.Log("www load obb error: " + hwwwForObb.error);
            if (onError != null)
            {
                onError(hwwwForObb.error);
            }
            else
            {
                Debug.LogError(hwwwForObb.error);
            }
        }
        else
        {
            // The directory is created first because File.WriteAllBytes does not create missing
            // folders.
            System.IO.Directory.CreateDirectory(GooglePlayDownloader.GetExpansionFilePath());
            var obbBytes = hwwwForObb.bytes;
            if (obbBytes != null)
            {
                System.IO.File.WriteAllBytes(GooglePlayDownloader.GetPathForSavingOBB(), obbBytes);
            }
            else
            {
                Debug.Log("load obb: Bytes were null");
            }
        }

        yield return new WaitForSeconds(1f);

        // The restart comes one second after the write or the error, and the coroutine ends one
        // second after the activity is started.
        RestartGameAfterOBBDownload();

        yield return new WaitForSeconds(1f);
    }

    private static void RestartGameAfterOBBDownload()
    {
        // Starts the restarter activity from Unity's current activity through JNI. The using block
        // disposes only the UnityPlayer class handle.
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {

            AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject intent = new AndroidJavaObject(
                "android.content.Intent",
                currentActivity,
                new AndroidJavaClass(
                    "com.torvinex.unity3d.obb_downloader.ObbDownloaderGameRestarterActivity"
                )
            );

            const int FLAG_ACTIVITY_NO_ANIMATION = 0x00010000;
            intent.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NO_ANIMATION);

            currentActivity.Call("startActivity", intent);

            // A Java exception thrown by startActivity would stay pending on this JNI thread, so
            // it is printed and cleared before later JNI calls run.
            if (AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
            {
                AndroidJNI.ExceptionDescribe();
                AndroidJNI.ExceptionClear();
            }
        }
    }

    private static bool CheckForObbOnStart()
    {
        if (string.IsNullOrEmpty(string.Empty))
        {
            return true;
        }

        Debug.Log("Start Preloading Obb");
        // Both paths are logged. A non-null main OBB path counts as the file already being
        // installed, so the caller skips the download.
        var expansionFilePath = GooglePlayDownloader.GetExpansionFilePath();
        Debug.Log("Exp path: " + expansionFilePath);
        var mainPath = GooglePlayDownloader.GetMainOBBPath(expansionFilePath);
        Debug.Log("Main path: " + mainPath);

        return mainPath != null;
    }
}
