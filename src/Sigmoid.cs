// The parameters of a sigmoid curve, YMin + YRange / (1 + e^(-Slope * (x - XOffset))).
public class Sigmoid
{
	public float YMin { get; private set; }
	public float YRange { get; private set; }
	public float Slope { get; private set; }
	public float XOffset { get; private set; }

	public Sigmoid(float y_min, float y_range, float slope, float x_offset)
	{
		YMin = y_min;
		YRange = y_range;
		Slope = slope;
		XOffset = x_offset;
	}
}
