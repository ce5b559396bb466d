public interface IInterstitial
{
	void show(string placement);
	void cache(string placement);
	void on_pause();
	void on_unpause();
	void on_quit();
}
