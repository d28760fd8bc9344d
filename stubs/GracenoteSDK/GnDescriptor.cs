// Stand-in for the Gracenote SDK: metadata descriptors.
namespace GracenoteSDK
{
	public enum GnDescriptor
	{
		kDescriptorSimplified
	}
}
