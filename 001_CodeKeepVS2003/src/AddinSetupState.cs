namespace CodeKeepVS2003Addin
{
	public enum SetupState
	{
		NotSetup,
		SetupComplete
	}

	/// <summary>
	/// Whether the first-run wizard has completed, kept in the registry.
	/// </summary>
	public sealed class AddinSetupState
	{
		private AddinSetupState()
		{
		}

		public static SetupState State
		{
			get { return Utils.GetRegistryValue("SetupState") as string == SetupState.SetupComplete.ToString() ? SetupState.SetupComplete : SetupState.NotSetup; }
			set { Utils.SetRegistryValue("SetupState", value.ToString()); }
		}
	}
}
