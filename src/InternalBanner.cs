/*
 * Shows the app's own promotional banners, cut from serialized texture atlases, as an IBanner
 * provider and handles taps on them as an input layer. enable picks a random enabled banner,
 * places the display rect at the top or bottom and starts two coroutines. display_banner draws the
 * current banner every frame while it is shown; update_banner moves to the next enabled banner
 * after each display interval and notifies the callback object. show and hide add the instance to
 * or remove it from InputManager, so taps are checked only while the banner is visible. initialize
 * must run before enable, because it sets the rect sizes that enable and drawing rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class InternalBanner : AdWrapperBase, IBanner, IInputLayer
{
	[System.Serializable]
	public class Banner
	{
		public Banner(string name, int texture_id, AppType type, bool enabled)
		{
			m_name = name;
			m_is_enabled = enabled;
			m_texture_id = texture_id;
			m_url_type = type;
		}

		public string m_name;
		public int m_texture_id;
		public bool m_is_enabled;
		public AppType m_url_type;
	}

	[SerializeField]
	private List<Banner> m_banner_list = new List<Banner>();
	[SerializeField]
	private List<Texture> m_banner_atlas = new List<Texture>();

	// Hardcoded sizes of the banners and of the atlas they are packed into
	private const string BANNER_ID = "INTERNAL_AD_BANNER";
	private const float BANNER_HEIGHT = 80;
	private const float BANNER_WIDTH = 512;
	private const float ATLAS_HEIGHT = 256;

	// Padding between banners in the atlas
	private const float BANNER_SEPARATION = 5;

	/// <summary>
	/// The strip is chosen from the list index modulo this count; for example, index 4 uses strip
	/// 1, the second one.
	/// </summary>
	private const int NUM_BANNERS_PER_ATLAS = 3;

	// time between rotations
	private float m_banner_display_time;
	/// <summary>
	/// Set by enable and cleared by disable; both coroutines loop only while it is true.
	/// </summary>
	private bool m_ads_enabled = false;
	/// <summary>
	/// True while the instance is registered as an input layer; display_banner draws only when it
	/// is set.
	/// </summary>
	private bool m_is_showing = false;

	private int m_current_banner = 0;
	/// <summary>
	/// Banner height as a fraction of the atlas height, used both as the source rect height and as
	/// its offset.
	/// </summary>
	private float m_normalized_banner_height;
	/// <summary>
	/// Banner height plus padding as a fraction of the atlas height, which is the step between
	/// strips.
	/// </summary>
	private float m_normalized_true_height;
	private GameObject m_callback_object;
	private Rect m_display_rect;
	private Rect m_source_rect;

	// ------------------------------------------------------------------
	// IBanner
	// ------------------------------------------------------------------

	private static event System.Action<AppType> on_touched_banner_event;

	/// <summary>
	/// Raised with the tapped banner's AppType before any store launch, even when there is no
	/// connection.
	/// </summary>
	public static event System.Action<AppType> OnTouchedBannerEvent
	{
		add { on_touched_banner_event += value; }
		remove { on_touched_banner_event -= value; }
	}

	bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
	{
		// If params in is set, make sure our internet status matches it
		// This can be used to display different internal banners with/without internet
		if (params_in == "HasInternet")
		{
			if (!NetworkStateManager.isConnected)
			{
				return false;
			}
		}
		else if (params_in == "NoInternet")
		{
			if (NetworkStateManager.isConnected)
			{
				return false;
			}
		}

		// Stored before the early return, so calling enable again while it is running still
		// changes the rotation interval.
		m_banner_display_time = refresh_frequency_in_sec;
		// A repeat enable keeps the current banner, position and running coroutines.
		if (m_ads_enabled)
		{
			return true;
		}
		// With no enabled banner there is nothing to show, so the next provider is tried
		if (m_banner_list.Find(x => x.m_is_enabled) == null)
		{
			return false;
		}
		m_ads_enabled = true;

		// Setup initial banner
		System.Random rand = new System.Random();
		// Starts at a random index and walks forward, wrapping around, to the first enabled
		// banner; the Find above guarantees there is one, so the loop ends.
		m_current_banner = rand.Next(0, m_banner_list.Count);
		while (!m_banner_list[m_current_banner].m_is_enabled)
		{
			m_current_banner = (m_current_banner + 1) % m_banner_list.Count;
		}

		// Update banner display position if necessary.
		if (position == AdSystemBannerPosition.Top)
		{
			// With y measured from the bottom of the screen, as under GL.LoadPixelMatrix, this
			// sets the banner flush with the top edge.
			m_display_rect.y = Screen.height - m_display_rect.height;
		}
		else
		{
			m_display_rect.y = 0;
		}

		// Start the render/rotation loop
		CoroutineManager.Instance.start_coroutine(this, "internal_banner_display_coroutine", display_banner());
		// Both names are the keys that disable passes to stop_coroutine.
		CoroutineManager.Instance.start_coroutine(this, "internal_banner_update_coroutine", update_banner());
		return true;
	}

	void IBanner.disable()
	{
		if (!m_ads_enabled)
		{
			return;
		}

		m_ads_enabled = false;
		// Leaves the input layer as well, so a disabled banner no longer takes taps.
		if (m_is_showing)
		{
			m_is_showing = false;
			InputManager.remove_input_layer(this);
		}

		// End it
		CoroutineManager.Instance.stop_coroutine(this, "internal_banner_display_coroutine");
		CoroutineManager.Instance.stop_coroutine(this, "internal_banner_update_coroutine");
	}

	void IBanner.show()
	{
		if (!m_is_showing)
		{
			m_is_showing = true;
			InputManager.add_input_layer(this);
		}
	}

	void IBanner.hide()
	{
		if (m_is_showing)
		{
			m_is_showing = false;
			InputManager.remove_input_layer(this);
		}
	}

	void IBanner.next()
	{
		// Forces the rotation, where update_banner only rotates after the display time has passed.

		Banner banner = m_banner_list.Find(x => x.m_is_enabled);
		// The check keeps the loop from running forever when no banner is enabled; with only one
		// enabled banner it comes back to the same index.
		if (banner != null)
		{
			do
			{
				m_current_banner = (m_current_banner + 1) % m_banner_list.Count;
			}
			while (!m_banner_list[m_current_banner].m_is_enabled);
		}
	}

	bool IInputLayer.should_continue_processing(List<TouchResult> touches)
	{
		// Returning true passes input to lower layers; only a first touch that ends inside the
		// banner rect is taken.
		if (touches.Count < 1)
		{
			return true;
		}
		if (!m_display_rect.Contains(touches[0].ScreenTouchPosition))
		{
			return true;
		}
		if (touches[0].Phase != TouchPhase.Ended)
		{
			return true;
		}

		// The banner on screen at the moment of release decides the destination.
		AppType url_type = m_banner_list[m_current_banner].m_url_type;
		if (on_touched_banner_event != null)
		{
			on_touched_banner_event(url_type);
		}
		Metrics.track_event(new MetricEventData("Pressed", "Ads", "InternalBanner", null, url_type.ToString()));

		// Bail early if theres no internet connection
		if (!NetworkStateManager.isConnected)
		{
			// The tap is still taken while offline, so it never reaches the layers below.
			return false;
		}

		string package = URLData.Instance.get_package_by_app_type(url_type);
		string url = URLData.Instance.get_url_by_app_type(url_type);
		if (!string.IsNullOrEmpty(package) && !string.IsNullOrEmpty(url))
		{
			// Done before launch_application, which may take the app into the background.
			SessionManager.set_start_new_session_on_resume(false);
			MarketUtilities.launch_application(package, url);
		}

		return false;
	}
	
	// ------------------------------------------------------------------
	// Wrapper for Core API
	// ------------------------------------------------------------------

	public override string get_identity()
	{
		return "InternalBanner";
	}

	public override void initialize(string callback_handler)
	{
		// Dividing by ATLAS_HEIGHT - 1 gives 80 / 255 ≈ 0.314 for a banner and 85 / 255 ≈ 0.333
		// for a banner plus its padding.
		m_normalized_banner_height =  BANNER_HEIGHT / (ATLAS_HEIGHT - 1);
		m_normalized_true_height = (BANNER_HEIGHT + BANNER_SEPARATION) / (ATLAS_HEIGHT - 1);

		m_display_rect.width = Screen.width;
		// Keeps the 512:80 aspect ratio at full screen width; for example, a screen 1080 px wide
		// gives a rect 168.75 px high.
		m_display_rect.height = (BANNER_HEIGHT / BANNER_WIDTH) * Screen.width;
		m_display_rect.x = 0;

		m_source_rect = new Rect();
		m_source_rect.width = 1;
		// A negative height makes the sampled region run from y back toward 0 in texture
		// coordinates; display_banner sets y for each banner.
		m_source_rect.height = -m_normalized_banner_height;
		m_source_rect.x = 0;

		// May be null if no object has that name; update_banner checks for null before sending.
		m_callback_object = GameObject.Find(callback_handler);	
	}

	/// <summary>
	/// Disables first, so the coroutines and the input layer are released before the list is
	/// emptied.
	/// </summary>
	public override void shutdown()
	{
		((IBanner) this).disable();
		m_banner_list.Clear();
	}

	public override void enable_test_mode()
	{
		// no interest in test mode
	}

	public override void create_platform_banner(Hashtable value_table)
	{
		// no platform values from this, we serialize everything
	}

	public override void create_platform_interstitial(Hashtable value_table)
	{
	}

	// ------------------------------------------------------------------
	// Utility
	// ------------------------------------------------------------------

	public static System.Collections.IEnumerator debug_display_placeholder_banner(Texture texture)
	{
		// Draws the first strip of any texture with the same layout and never stops by itself, so
		// whoever starts it must stop it.
		float normalized_banner_height = BANNER_HEIGHT / (ATLAS_HEIGHT - 1);

		Rect source_rect = new Rect();
		source_rect.width = 1;
		source_rect.height = -normalized_banner_height;
		source_rect.x = 0;
		source_rect.y = normalized_banner_height;

		Rect display_rect = new Rect();
		display_rect.width = Screen.width;
		display_rect.height = (BANNER_HEIGHT / BANNER_WIDTH) * Screen.width;
		display_rect.x = 0;

		while (true)
		{
			GL.PushMatrix();
			GL.LoadPixelMatrix();
			Graphics.DrawTexture(display_rect, texture, source_rect, 0, 0, 0, 0);
			GL.PopMatrix();

			/* wait for next frame */
			yield return new WaitForEndOfFrame();
		}
	}

	public System.Collections.IEnumerator display_banner()
	{
		while (m_ads_enabled)
		{
			// Drawing waits until the banner is shown and at least one atlas texture exists; it
			// runs after each frame's rendering.
			if (m_is_showing && m_banner_atlas.Count > 0)
			{
				GL.PushMatrix();
				GL.LoadPixelMatrix();

				// Example with the values from initialize: index 4 gives 0.333 × 1 + 0.314 ≈
				// 0.647, so the region spans 0.647 down to 0.333.
				m_source_rect.y = (m_normalized_true_height * (m_current_banner % NUM_BANNERS_PER_ATLAS)) + m_normalized_banner_height;

				// m_texture_id must be a valid index into m_banner_atlas.
				Graphics.DrawTexture(m_display_rect, m_banner_atlas[m_banner_list[m_current_banner].m_texture_id], m_source_rect, 0, 0, 0, 0);

				GL.PopMatrix();
			}

			/* wait for next frame */
			yield return new WaitForEndOfFrame();
		}
	}

	public System.Collections.IEnumerator update_banner()
	{
		while (m_ads_enabled)
		{
			// The interval is read on each pass, so a later enable changes it from the next wait
			// onward.
			yield return new WaitForSeconds(m_banner_display_time);
			// Checked again because disable may have run during the wait.
			if (m_ads_enabled)
			{
				Banner banner = m_banner_list.Find(x => x.m_is_enabled);
				if (banner != null)
				{
					do
					{
						m_current_banner = (m_current_banner + 1) % m_banner_list.Count;
					}
					while (!m_banner_list[m_current_banner].m_is_enabled);
				}
                if (m_callback_object != null)
                {
                    // The callback object receives closedBanner on every rotation, with the
                    // provider name as its parameter.
                    string parameters = "InternalBanner:";
                    m_callback_object.SendMessage("closedBanner", parameters, SendMessageOptions.DontRequireReceiver);
                }
			}
		}
	}
}
