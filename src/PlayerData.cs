/*
 * Carries a player's name and profile fields, which start as empty strings and zeros.
 */
namespace EQ2GuildChat
{
	public class PlayerData
	{

		public PlayerData(string p_Name)
		{
			this.Name = p_Name;
			this.Sex = "";
			this.ClassId = 0;
			this.Class = "";
			this.Level = 0;
			this.Race = "";
			this.InfoTries = 0;
		}
		public string Name;
		public string Sex;
		public int ClassId;
		public string Class;
		public int Level;
		public string Race;
		public int InfoTries;
		/// <summary>
		/// Copies only the profile fields and leaves Name and InfoTries unchanged.
		/// </summary>
		public void CopyFrom(PlayerData pd)
		{
			this.Sex = pd.Sex;
			this.ClassId = pd.ClassId;
			this.Class = pd.Class;
			this.Level = pd.Level;
			this.Race = pd.Race;
		}
		public override string ToString()
		{
			return this.Name;
		}
	}

}
