/* Stand-in for Windows' user32.dll, which Mono doesn't have: FlashWindow, called by FormChat for
   every message, does nothing and returns 0. Built by src/EQ2GuildChat.csproj into libuser32.so. */
int FlashWindow(void *hWnd, int bInvert)
{
	return 0;
}
