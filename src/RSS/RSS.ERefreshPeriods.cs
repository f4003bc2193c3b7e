using System.Xml.Serialization;

namespace RSS
{
#if SERIALIZABILITY
	[XmlType("enumeration.refreshPeriods")]
#endif //SERIALIZABILITY
	public enum ERefreshPeriods
	{
		HalfHour		= 60 / 2,
		OneHour			= 60,
		SixHours		= 60 * 6,
		OneDay			= 60 * 24,
		OneWeek			= 60 * 24 * 7,
		ThirtyDays		= 60 * 24 * 30,
		RefreshManually = int.MaxValue / 2 - 60,
		RefreshOnAppStart = int.MaxValue / 2
	}
}
