/*
 * The field names match the JSON keys of the geolocation reply, so JsonUtility fills them by name.
 * ToString is used for logging.
 */
namespace NORBENIA.GDPR
{
	public class GeoData
	{
		public const string SuccessResult = "success";


		public string status;
		public string country;
		public string countryCode;

		public override string ToString()
		{
			return string.Empty + " status: " + status + " country: " + country + " countryCode: " + countryCode;
		}
	}
}
