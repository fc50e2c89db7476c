using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class ShareNative : MonoBehaviour
{
    public delegate void ShareFinish();
    /// <summary>
    /// 분리할 Obj
    /// </summary>
    public GameObject Cuting;
    /// <summary>
    /// 공유하기 완료후 (단순 공유 하기창이 사리짐) 기능
    /// </summary>
    public ShareFinish OnShareFinish;
    /// <summary>
    /// 감추기 Object
    /// </summary>
    public List<GameObject> cutObjects = new List<GameObject>();
    /// <summary>
    /// 이미지 캡처 준비중
    /// </summary>
    private bool isProcessing = false;
    /// <summary>
    /// Holds the last OnApplicationFocus value; the screenshot coroutines wait on it to tell that
    /// the user has come back from the chooser.
    /// </summary>
    private bool isFocus = false;
    private int aos_api;

    static string default_sharetext;
    string sharetext;

    void Awake()
    {
        if (Cuting != null)
        {
            Cuting.SetActive(false);
        }
        // Static, so every instance shares it, and each Awake rebuilds it; it is used whenever no
        // usable text is given.
        default_sharetext = "https://play.google.com/store/apps/details?id=" + Application.identifier;

        // The upper-cased OS string is split on "API-" and the first two characters after it are
        // read as the level. For example, "ANDROID OS 9 / API-28 (...)" gives parts[1] = "28
        // (...)" and aos_api = 28. With no match the split leaves a single part and the level is
        // 0.
        string os = SystemInfo.operatingSystem.ToUpper();
        string[] parts = os.Split(new string[] { "API-" }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2)
        {
            aos_api = 0;
        }
        else
        {
            // int.Parse throws if those two characters are not digits, and a remainder shorter
            // than two characters makes Substring throw.
            aos_api = int.Parse(parts[1].Substring(0, 2));
        }
    }

    /// <summary>
    /// Shares a screenshot with the default store link as its text.
    /// </summary>
    public void ShareDefault()
    {
        ShareScreenshot();
    }

    public void ShareScreenshot(string text = null)
    {
        // A call made while a share is running is ignored and leaves its text alone.
        if (isProcessing) return;
        // Blank or whitespace-only text falls back to the store link; ShareText treats it
        // differently.
        if (text != null && text.Trim().Length > 0)
        {
            sharetext = text;
        }
        else
        {
            sharetext = default_sharetext;
        }

        if (aos_api < 24)
        {
            StartCoroutine(TakeScreenshotAndroid1());
        }
        else
        {
            StartCoroutine(TakeScreenshotAndroid2());
        }
    }

    /// <summary>
    /// Like ShareScreenshot, ignored while a share is running, so it never clears another's busy flag.
    /// </summary>
    public void ShareText(string text = null)
    {
        if (isProcessing) return;
        // Only null falls back to the store link; an empty or blank string is shared exactly as
        // given.
        if (text != null)
        {
            sharetext = text;
        }
        else
        {
            sharetext = default_sharetext;
        }

        StartCoroutine(IShareText());
    }

    /// <summary>
    /// Sends a text/plain ACTION_SEND through a chooser, waits one realtime second, then clears
    /// isProcessing and raises OnShareFinish. In the editor it finishes at once. Unlike the
    /// screenshot routes, it does not wait for focus to return.
    /// </summary>
    IEnumerator IShareText()
    {
        isProcessing = true;
        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), sharetext);
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");

            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share To");
            currentActivity.Call("startActivity", chooser);

            yield return new WaitForSecondsRealtime(1f);
        }

        isProcessing = false;
        if (OnShareFinish != null)
        {
            OnShareFinish();
        }
    }

    /// <summary>
    /// Route for API levels below 24: captures with ScreenCapture to screenshot.png and shares it
    /// by file path along with sharetext.
    /// </summary>
    IEnumerator TakeScreenshotAndroid1()
    {
        isProcessing = true;
        if (Cuting != null)
        {
            Cuting.SetActive(true);
        }

        // Setting a CanvasGroup alpha of 0 hides each listed object for the capture without
        // deactivating it; an object with no CanvasGroup stays visible.
        for (int i = 0; i < cutObjects.Count; i++)
        {
            if (cutObjects != null)
            {
                var obj = cutObjects[i].GetComponent<CanvasGroup>();
                if (obj)
                    obj.alpha = 0;
            }
        }

        // Waiting for the end of the frame lets Cuting and the hidden state render before the
        // capture.
        yield return new WaitForEndOfFrame();

        // Captures at twice the screen resolution. On mobile Unity writes this relative name under
        // persistentDataPath, which is the path destination builds.
        ScreenCapture.CaptureScreenshot("screenshot.png", 2);
        string destination = Path.Combine(Application.persistentDataPath, "screenshot.png");

        for (int i = 0; i < cutObjects.Count; i++)
        {
            if (cutObjects != null)
            {
                var obj = cutObjects[i].GetComponent<CanvasGroup>();
                if (obj)
                    obj.alpha = 1;
            }
        }
        // Alpha is restored right after the capture call; the 0.3 s realtime pause comes before
        // the intent refers to the file.
        yield return new WaitForSecondsRealtime(0.3f);

        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);

            intentObject.Call<AndroidJavaObject>("setType", "image/*");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), sharetext);

            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share To");
            currentActivity.Call("startActivity", chooser);

            // isFocus is not reset, so the one-second wait gives the chooser time to take focus;
            // WaitUntil then holds until the app has focus again.
            yield return new WaitForSecondsRealtime(1f);

            yield return new WaitUntil(() => isFocus == true);
        }

        // Cleanup comes only after the user returns (or at once in the editor): hide Cuting, clear
        // the busy flag, then notify.
        if (Cuting != null)
        {
            Cuting.SetActive(false);
        }

        isProcessing = false;
        if (OnShareFinish != null)
        {
            OnShareFinish();
        }
    }

    /// <summary>
    /// Route for API 24 and above: reads the rendered frame into a texture and saves it as
    /// shareAndroid001.png. On device it then decodes the PNG into an Android bitmap, inserts that
    /// into the media store and shares the returned URI with sharetext.
    /// </summary>
    IEnumerator TakeScreenshotAndroid2()
    {
        isProcessing = true;
        if (Cuting != null)
        {
            Cuting.SetActive(true);
        }

        for (int i = 0; i < cutObjects.Count; i++)
        {
            if (cutObjects != null)
            {
                var obj = cutObjects[i].GetComponent<CanvasGroup>();
                if (obj)
                    obj.alpha = 0;
            }
        }

        // ReadPixels must run after rendering is finished, or it would read an incomplete frame.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        // The texture is full-screen RGB24 with no mipmaps. ReadPixels copies the whole screen to
        // its origin and Apply commits the pixels.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        string destination = Path.Combine(Application.persistentDataPath, "shareAndroid001.png");
        byte[] bytes = tex.EncodeToPNG();
        // The same file name is overwritten on each share.
        File.WriteAllBytes(destination, bytes);

        for (int i = 0; i < cutObjects.Count; i++)
        {
            if (cutObjects != null)
            {
                var obj = cutObjects[i].GetComponent<CanvasGroup>();
                if (obj)
                    obj.alpha = 1;
            }
        }

        if (!Application.isEditor)
        {
            WWW www = new WWW("file://" + destination);
            while (!www.isDone)
                yield return null;
            // picture is loaded from the saved file; its name becomes the media-store title, and
            // it is destroyed right after insertImage.
            Texture2D picture = www.texture;
            www.Dispose();

            AndroidJavaObject Base64Class = new AndroidJavaObject("android.util.Base64");
            // The PNG bytes cross to Java through a base64 round trip, and BitmapFactory decodes
            // the resulting array into the bitmap inserted below.
            bytes = Base64Class.CallStatic<byte[]>("decode", Convert.ToBase64String(tex.EncodeToPNG()), 0);
            AndroidJavaObject BitmapFactoryClass = new AndroidJavaObject("android.graphics.BitmapFactory");
            AndroidJavaObject bitmap = BitmapFactoryClass.CallStatic<AndroidJavaObject>("decodeByteArray", bytes, 0, bytes.Length);

            AndroidJavaClass CompressClass = new AndroidJavaClass("android.graphics.Bitmap$CompressFormat");
            AndroidJavaObject compress = CompressClass.GetStatic<AndroidJavaObject>("JPEG");
            bitmap.Call<bool>("compress", compress, 50, new AndroidJavaObject("java.io.ByteArrayOutputStream"));

            AndroidJavaClass MediaStoreClass = new AndroidJavaClass("android.provider.MediaStore$Images$Media");
            // insertImage returns the new image's URI as a string, which is parsed into the Uri
            // put in EXTRA_STREAM.
            string image_url = MediaStoreClass.CallStatic<string>("insertImage", currentActivity.Call<AndroidJavaObject>("getContentResolver"), bitmap, picture.name, string.Empty);
            Destroy(picture);
            AndroidJavaClass UriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject imageURI = UriClass.CallStatic<AndroidJavaObject>("parse", image_url);

            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
            intentObject.Call<AndroidJavaObject>("setType", "image/*");
            intentObject.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", imageURI);
            intentObject.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", sharetext);
            AndroidJavaObject jChooser = intentObject.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share to");
            currentActivity.Call("startActivity", jChooser);

            // Realtime, like the other waits, so it still ends when timeScale is 0.
            yield return new WaitForSecondsRealtime(1f);

            // Holds until focus returns from the chooser, as in the older route.
            yield return new WaitUntil(() => isFocus == true);
        }

        // The captured texture is released after the share, or straight after saving in the
        // editor.
        Destroy(tex);

        if (Cuting != null)
        {
            Cuting.SetActive(false);
        }

        isProcessing = false;
        if (OnShareFinish != null)
        {
            OnShareFinish();
        }
    }

    /// <summary>
    /// Looked up fresh from UnityPlayer on every access rather than cached.
    /// </summary>
    static AndroidJavaObject currentActivity
    {
        get
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            return UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    /// <summary>
    /// Unity calls this when the app gains or loses focus; the stored value ends the screenshot
    /// coroutines' WaitUntil.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
    }
}
