namespace LanbeTix {
	/// <summary>
	/// Lets several file requests share one result object: a request built with a FileLoadInfo
	/// writes into its resultObject instead of making a new one.
	/// </summary>
	public class FileLoadInfo {
		public FileResultObject resultObject;
	}
}
