/*
 * Names the color slots that chat drawing looks up by role.
 */
namespace EQ2GuildChat
{
	public enum ChatColors
	{
		Background1,
		Background2,
		TimeStamp,
		FromUser,
		NotifyText,
		MessageText
	}
}
