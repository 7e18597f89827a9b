// Stands in for the Flurry Analytics Android plug-in (FlurryAgent). Nothing is sent; every
// call does nothing.
public class FlurryAgent
{
	private static FlurryAgent instance;

	public static FlurryAgent Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new FlurryAgent();
			}
			return instance;
		}
	}

	public void Init(string apiKey)
	{
	}

	public void onStartSession()
	{
	}

	public void onEndSession()
	{
	}

	public void logEvent(string eventName)
	{
	}
}
