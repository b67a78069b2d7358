using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class NISTDate: MonoBehaviour 
{
	/// <summary>
	/// The NTP epoch is used as a sentinel meaning "no network time"; every failure returns exactly
	/// this value.
	/// </summary>
	public static DateTime UTC_TIME = new DateTime(1900,1,1,0,0,0, DateTimeKind.Utc);
	
	[ContextMenu("PrintTime")]
	public void PrintTime()
	{
		DateTime dt = GetNetworkTime();
		
		bool isNetTime = IsNetworkTime(dt);
		
		Debug.Log("NetworkTime " + isNetTime + " " + dt.ToString());
	}

	public static int port = 123;
	public static string[] servers = new string[]
	{
		"ntp1.stratum2.ru",
		"ntp2.stratum2.ru",
		"ntp3.stratum2.ru",
		"ntp4.stratum2.ru",
		"ntp5.stratum2.ru"
	};
	/// <summary>
	/// Servers are tried in order and the first real answer wins; each one can block for DNS plus
	/// up to a one-second receive timeout.
	/// </summary>
	public static DateTime GetNetworkTime()
	{

		for (int i = 0; i < servers.Length; i++)
		{
			string server = servers[i];
			DateTime dt = GetNetworkTimeFromServer(servers[i]);
			Debug.Log(server + " " + dt.ToString());
			if(dt != UTC_TIME)
			{
				return dt;
			}
		}

		return UTC_TIME;
	}

	public static DateTime GetNetworkTimeFromServer(string ntpServer)
	{
		DateTime dateTime = UTC_TIME;
		try
		{
			//NTP message size (RFC 2030)
			var ntpData = new byte[48];
			
			//Setting the Leap Indicator, Version Number and Mode values
			ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)
			
			// Only the first resolved address is used, and the socket is IPv4, so an IPv6-only
			// first address fails into the catch.
			var addresses = IPAddress.TryParse(ntpServer, out var ip) ? new[] { ip } : System.Net.Dns.GetHostEntry(ntpServer).AddressList;
			
			//The UDP port number assigned to NTP is 123
			var ipEndPoint = new IPEndPoint(addresses[0], port);
			//NTP uses UDP
			
			var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

			socket.Connect(ipEndPoint);
			
			//Stops code hang if NTP is blocked
			socket.ReceiveTimeout = 1000;
			
			socket.Send(ntpData);
			socket.Receive(ntpData);
			// On an exception the socket is never closed.
			socket.Close();
			
			//Offset to get to the "Transmit Timestamp" field (time at which the reply 
			//departed the server for the client, in 64-bit timestamp format."
			
			//Get the seconds part
			ulong intPart = System.BitConverter.ToUInt32(ntpData, 40);
			
			//Get the seconds fraction
			ulong fractPart = System.BitConverter.ToUInt32(ntpData, 44);
			
			//Convert From big-endian to little-endian
			intPart = SwapEndianness(intPart);
			fractPart = SwapEndianness(fractPart);
			
			// The fraction is scaled by 1000/2^32, e.g. 0x80000000 adds 500 ms.
			var milliseconds = (intPart * 1000Ul + (fractPart * 1000Ul) / 0x100000000L);

			// The result is converted to local time, so on success it is never equal to the UTC
			// sentinel.
			dateTime = new DateTime(1900,1,1,0,0,0,DateTimeKind.Utc).AddMilliseconds((double)milliseconds).ToLocalTime();
		}
		catch
		{
			dateTime = UTC_TIME;
		}
		return dateTime;
	}
	
	/// <summary>
	/// Reverses the byte order of the low 32 bits, e.g. 0x11223344 becomes 0x44332211.
	/// </summary>
	static uint SwapEndianness(ulong x)
	{
		return (uint) (((x & 0x000000ff) << 24) +
		               ((x & 0x0000ff00) << 8) +
		               ((x & 0x00ff0000) >> 8) +
		               ((x & 0xff000000) >> 24));
	}

	public static bool IsNetworkTime(DateTime data)
	{
		return data != UTC_TIME;
	}
}
