// A plain class made once, on first use.
public class Singleton<T> where T : class, new()
{
	private static T s_instance = null;

	public static T Instance
	{
		get { return instantiate(); }
	}

	public static T instantiate()
	{
		if (s_instance == null)
		{
			s_instance = new T();
		}
		return s_instance;
	}
}
