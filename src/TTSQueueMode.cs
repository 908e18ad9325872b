using UnityEngine;

public enum TTSQueueMode : int
{
	Flush = 0,	// Stop current playback and flush pending utterances
	Add = 1,		// reproduce uterrances after all pending utterances
}
