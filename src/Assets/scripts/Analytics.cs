namespace LansaLix.Analytics
{
	// The type of AppConfig.Analytics, which nothing assigns or reads.
	public class Analytics
	{
	}
}
