using UnityEngine;

public class AndroidGCM
{
	private	static AndroidGCM	instance	= null;
	private	AndroidJavaObject	gcmPlugins;
	private	AndroidJavaObject	context;
	private	string				serverPath	= string.Empty;

	private AndroidGCM()
	{
	}

	public	static	AndroidGCM GetInstance()
	{
		if(instance == null)
		{
			instance = new AndroidGCM();
		}

		instance.Init();
		return instance;
	}

	private	void	Init()
	{
		// Resolves the Java objects only while either is missing. Off Android both stay null.
		if (gcmPlugins == null || context == null)
		{
			if (Application.platform != RuntimePlatform.Android)
			{
				return;
			}

			using (AndroidJavaClass androidGCMClass = new AndroidJavaClass("com.quatevio.AndroidGCM"))
			{
				gcmPlugins = androidGCMClass.CallStatic<AndroidJavaObject>("getInstance");
			}

			using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				context = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
			}
		}
	}

	/// <summary>
	/// The push server that RegisterGCM sends the device's registration to.
	/// </summary>
	public	void	SetServerPath(string path)
	{
		serverPath = path;
	}

	public	void	RegisterGCM()
	{
		// Does nothing off Android.
		if (context != null)
		{
			gcmPlugins.Call("registerGCM", context, serverPath);
		}
	}

	public int GetLocalNotificationReceviedCount()
	{
		// Off Android no notification is ever received, so this is 0.
		if (context != null)
		{
			return gcmPlugins.Call<int>("getLocalNotificationReceivedCount", context);
		}

		return 0;
	}

	/// <summary>
	/// Schedules message to be shown the given number of minutes from now. Does nothing off
	/// Android.
	/// </summary>
	public	void	AddLocalNotification(string message, int minutes)
	{
		if (context != null)
		{
			gcmPlugins.Call("addLocalNotification", context, message, minutes);
		}
	}
}
