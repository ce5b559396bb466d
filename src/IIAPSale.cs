public interface IIAPSale
{
	string SaleName { get; }
	bool should_activate();
	void activate();
	void deactivate();
}
