namespace LanbeTix {
	/// <summary>
	/// Called by a UI control when one of its events happens (see SwitchBaseUIC).
	/// </summary>
	public delegate void UICEventerCall();
}
