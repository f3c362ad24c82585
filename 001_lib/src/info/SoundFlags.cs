using System;

namespace lib.info
{
	/// <summary>
	/// Values passed to winmm PlaySound. SND_SYNC is zero, so it cannot be tested as a flag.
	/// </summary>
	[System.FlagsAttribute]
	public enum SoundFlags
	{
		SND_SYNC        = 0x00000000,  // play synchronously (default)
		SND_ASYNC       = 0x00000001,  // play asynchronously
		SND_NODEFAULT   = 0x00000002,  // silence (!default) if sound not found
		SND_MEMORY      = 0x00000004,  // pszSound points to a memory file
		SND_LOOP        = 0x00000008,  // loop the sound until next sndPlaySound
		SND_NOSTOP      = 0x00000010,  // don't stop any currently playing sound


		SND_NOWAIT      = 0x00002000, // don't wait if the driver is busy
		SND_ALIAS       = 0x00010000, // name is a registry alias
		/// <summary>
		/// SND_ALIAS_ID contains the SND_ALIAS bit.
		/// </summary>
		SND_ALIAS_ID    = 0x00110000, // alias is a predefined id
		SND_FILENAME    = 0x00020000, // name is file name
		/// <summary>
		/// SND_RESOURCE contains the SND_MEMORY bit.
		/// </summary>
		SND_RESOURCE    = 0x00040004  // name is resource name or atom
	}
}
