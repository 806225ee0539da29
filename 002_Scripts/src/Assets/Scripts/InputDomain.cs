// The range of an input variable: where a plotted function starts and ends.
public class InputDomain
{
	public float startValue;
	public float endValue;

	public InputDomain(float startValue, float endValue)
	{
		this.startValue = startValue;
		this.endValue = endValue;
	}
}
