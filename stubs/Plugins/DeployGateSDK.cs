// Stand-in for the DeployGate SDK (beta-distribution and remote-log service). Nothing is sent;
// Install only records that it ran.
public static class DeployGateSDK
{
	public static bool Installed { get; private set; }

	public static void Install()
	{
		Installed = true;
	}
}
