/*
 * States a recorder can be in: recording, paused or preprocessing.
 */
namespace Moments
{
	public enum RecorderState
	{
		Recording,
		Paused,
		PreProcessing
	}
}
