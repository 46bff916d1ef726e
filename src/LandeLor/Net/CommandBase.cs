using System.Collections.Generic;

namespace LandeLor.Net
{
	/// <summary>
	/// Base of every command class: TCmd is the command itself, TReq its request (packed in field
	/// order) and TRes its response (unpacked in field order). The derived constructor sets SubUrl.
	/// </summary>
	public abstract class CommandBase<TCmd, TReq, TRes> : NetBase
		where TReq : RequestBase, new()
		where TRes : ResponseBase, new()
	{
		public TReq request_;
		public TRes response_;

		protected CommandBase()
		{
			request_ = new TReq();
			response_ = new TRes();
		}

		/// <summary>
		/// Called by the game once it has accepted a successful reply; commands that keep
		/// something from it (the session of AuthStart/AuthLogin) override it.
		/// </summary>
		public virtual void Success()
		{
		}

		public override List<object> GetPreMessagePack()
		{
			return request_.GetPreMessagePack(SubUrl);
		}

		protected override ResponseBase GetResponseBase()
		{
			return response_;
		}

		protected override void ResetResponse()
		{
			response_ = new TRes();
		}
	}
}
