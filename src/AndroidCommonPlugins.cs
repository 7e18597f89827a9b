/*
 * Bridges Unity code to a Java plugin object and the current Android activity, giving the device
 * language, device id, OS version and a share dialog. Init must run before the other calls, and it
 * does nothing off Android. The getters return an empty string while no activity has been fetched.
 */
using UnityEngine;

public class AndroidCommonPlugins
{
	private	static AndroidCommonPlugins	instance	= null;
	private	AndroidJavaObject			commonPlugins;
	private	AndroidJavaObject			context;

    private AndroidCommonPlugins()
    {
    }

	/// <summary>
	/// Creates the single instance on first call and returns that same instance afterwards.
	/// </summary>
	public	static	AndroidCommonPlugins GetInstance()
	{
		if(instance == null)
		{
			instance = new AndroidCommonPlugins();
		}

		return instance;
	}

	public	void	Init()
	{
	    // Once both objects are set, later calls skip the work.
	    if (commonPlugins == null || context == null)
	    {
	        if (Application.platform != RuntimePlatform.Android)
	        {
	            return;
	        }

	        // The using block releases only the class handle; the returned instance is kept.
	        using (AndroidJavaClass androidCommonPluginsClass = new AndroidJavaClass("com.quatevio.AndroidCommonPlugins"))
	        {
	            commonPlugins = androidCommonPluginsClass.CallStatic<AndroidJavaObject>("getInstance");
	        }

	        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	        {
	            context = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
	        }
	    }
	}

	public string GetLanguage()
	{
	    if (context != null)
	    {
	        return commonPlugins.Call<string>("getLanguage", context);
	    }
        
	    return string.Empty;
	}

	public string GetDeviceId()
	{
        if (context != null)
        {
            return commonPlugins.Call<string>("getDeviceId", context);
        }

        return string.Empty;
	}

	public string GetDeviceOSVersion()
	{
        if (context != null)
        {
            // Unlike the other calls, no activity is passed here.
            return commonPlugins.Call<string>("getDeviceOSVersion");
        }

        return string.Empty;
	}

	public	void	ShareMessage(string title, string message)
	{
	    // Without an activity this does nothing.
	    if (context != null)
	    {
	        commonPlugins.Call("showShareDialog", context, title, message);
	    }
	}
}
