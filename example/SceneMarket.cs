public static partial class Scene
{
	static void BuildMarket ()
	{
	}
}
