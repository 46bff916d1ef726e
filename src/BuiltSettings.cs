/// <summary>
/// Fixed build flags returned as strings: debug, build type and region.
/// </summary>
public static class BuiltSettings
{
	public static string Debug { get { return "FALSE"; } }
	public static string Type { get { return "PRODUCT"; } }
	public static string Region { get { return "JP"; } }
}
