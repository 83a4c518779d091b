// Stand-in for Prime31's P31Error: an error a plug-in reports (this stand-in's log-ins and shares never fail).
namespace Prime31
{
	public class P31Error
	{
		public string message;
	}
}
