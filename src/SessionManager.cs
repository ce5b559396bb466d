using UnityEngine;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SessionManager : MonoBehaviour
{
    private const string SESSION_OBJECT_NAME = "SessionManager";
	private const String SESSION_NUMBER_PLAYER_PREF = "Sessions:num_played";

	#region Private Data Members

	private static bool s_start_new_session_on_next_resume = true;
	private static SessionManager s_instance = null;

	private event Action<bool> on_application_pause_event = null;
	private event Action<bool> on_application_resume_event = null;
	private event Action on_new_session_clean_up_event = null;
	private event Action on_application_quit_event = null;

	private int m_num_sessions = 0;
	
	#endregion

	#region Public Events

	public static event Action<bool> OnApplicationPauseEvent
	{
		add {Instance.on_application_pause_event += value;}
		remove {Instance.on_application_pause_event -= value;}
	}

	public static event Action<bool> OnApplicationResumeEvent
	{
        add { Instance.on_application_resume_event += value; }
        remove { Instance.on_application_resume_event -= value; }
	}

	public static event Action OnApplicationQuitEvent
	{
		add {Instance.on_application_quit_event += value;}
		remove {Instance.on_application_quit_event -= value;}
	}

	public static event Action OnNewSessionCleanUpEvent
	{
        add { Instance.on_new_session_clean_up_event += value; }
        remove { Instance.on_new_session_clean_up_event -= value; }
	}

	#endregion

	#region Private Properties

	private static SessionManager Instance
	{
		get
		{
            if (s_instance == null)
			{
                GameObject sessionObject = GameObject.Find(SESSION_OBJECT_NAME);
				if (sessionObject == null)
				{
					sessionObject = new GameObject (SESSION_OBJECT_NAME);
				}
				s_instance = sessionObject.GetComponent<SessionManager> ();
				if (s_instance == null) 
				{
					s_instance = sessionObject.AddComponent<SessionManager>();
				}

				increment_session_played();

				DontDestroyOnLoad(sessionObject);
			}

			return s_instance;
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Sets the start new session flag.  This method is used to
	/// delay the instanciation of the session manager until 
	/// an activity uses it.  This is to prevent splash screen
	/// activities and advertisements from counting as a session.
	/// </summary>
	/// <param name='new_session_on_resume'>
	/// If set to <c>true</c> then the session maanger will increment
	/// its session count on the next resume.
	/// </param>
	public static void set_start_new_session_on_resume(bool new_session_on_resume)
	{
		s_start_new_session_on_next_resume = new_session_on_resume;
	}

	public static int get_num_sessions_played()
	{
		if(Instance.m_num_sessions <= 0)
		{
			increment_session_played();
		}

		return Instance.m_num_sessions;
	}

	private void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			if(on_new_session_clean_up_event != null && s_start_new_session_on_next_resume)
			{
				on_new_session_clean_up_event();
			}

			if(on_application_pause_event != null)
			{
				on_application_pause_event(s_start_new_session_on_next_resume);
			}
		}
		else
		{
			bool start_new_session = s_start_new_session_on_next_resume;

			s_start_new_session_on_next_resume = true;

			if(start_new_session)
			{
                // Add 1 for each session played.
				increment_session_played();
			}

			if(on_application_resume_event != null)
			{
				on_application_resume_event(start_new_session);
			}
		}
	}

	private void OnApplicationQuit()
	{
		if(on_application_quit_event != null)
		{
			on_application_quit_event();
		}
	}
	
	#endregion

	#region Private Methods

	private static void increment_session_played()
	{
		Instance.m_num_sessions = PlayerPrefs.GetInt(SESSION_NUMBER_PLAYER_PREF, 0) + 1;
		PlayerPrefs.SetInt(SESSION_NUMBER_PLAYER_PREF, Instance.m_num_sessions);
	}

	#endregion

    #if UNITY_EDITOR
	[MenuItem("Test/Reset Session Count")]
	public static void reset_session_count()
	{
		PlayerPrefs.SetInt(SESSION_NUMBER_PLAYER_PREF, 0);
	}
    #endif
}
