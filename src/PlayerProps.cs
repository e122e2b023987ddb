namespace PlayerPropsNameSpace {

	/// <summary>
	/// One colour's choice from the selection screen, kept in PlayersHolder.playerList.
	/// </summary>
	public class PlayerProps {
		public string color;
		public bool isPlaying;
		public bool isComputer;
		public bool isHuman;
		public string playerName;
	}
}
