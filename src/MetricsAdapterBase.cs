public abstract class MetricsAdapterBase
{
	public abstract void init(string advertiser_id, bool new_player, bool test_mode);
	public abstract void set_user_id(string user_id);
	public abstract void track_event(MetricEventData event_data);
	public abstract bool can_send_event();
}
