public static class Easing
{
	public delegate float EaseFunction(float start, float end, float t);

	public static float linear(float start, float end, float t)
	{
		return start + (end - start) * t;
	}
}
