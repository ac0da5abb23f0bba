// Stand-in for the InControl input library: options for BindingSourceListener.Listen (none are read).
namespace InControl
{
	public class BindingListenOptions
	{
	}
}
