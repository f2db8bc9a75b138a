/*
 * Declares an empty base for message types and one response type whose string fields hold IP
 * address and location details.
 */
namespace Com.Selreria.Casino.MessageSet
{
	public abstract class BaseMessage
	{

	}

	public class RES_IpAdress : BaseMessage
	{
		public string dma_code;
		public string ip;
		public string asn;
		public string city;
		public string latitude;
		public string country_code;
		public string offset;
		public string country;
		public string region_code;
		public string isp;
		public string timezone;
		public string area_code;
		public string continent_code;
		public string longitude;
		public string region;
		public string country_code3;
	}
}
