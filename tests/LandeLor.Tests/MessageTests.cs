using System.Text;
using LanbeTix;
using LandeLor.Game;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// Message banks as they come (bytes of a bank file) and the game's filling of placeholders.
	/// </summary>
	public class MessageTests
	{
		[Fact]
		public void LabelComesOutWithEscapesReadAndPlaceholdersFilled()
		{
			Singleton<MessageManager>.Create().RegisterBank("TfwBank", Encoding.UTF8.GetBytes(
				"\uFEFF# a comment\r\nwin\t{%player_name} won {%num_1}/{%num_2}\\nC:\\\\x\r\n"));
			clPlayerInfo player = Singleton<BelratorGlobal>.Create().PlayerInfo;
			string name = player.UserName;
			player.UserName = "Rin";
			try
			{
				TextReplace replace = Singleton<TextReplace>.Create();
				string text = replace.Num(replace.UserName(Singleton<MessageManager>.Instance.GetMessage("TfwBank", "win")), 3, 10);
				Assert.Equal("Rin won 3/10\nC:\\x", text);
			}
			finally
			{
				player.UserName = name;
			}
		}
	}
}
