using System;
using System.Text;

namespace TORRERO.SnsClient.Protocol {

	/// <summary>
	/// <p> Common constant define in SMS protocol. </p>
	/// </summary>
	public class SnsConstants {

		/// <summary>

		/// <p> Change an integer to hex. </p>

		/// <p> e.g., 16 -&gt; '10' </p>

		/// <Param name="nValue"></Param>
		/// <Returns></Returns>
		/// </summary>
		protected string _IntToHex(int nValue) {

			// The hex output is upper case with no padding, for example 255 becomes "FF".
			return string.Format("{0:X}", nValue);
		}

		/// <summary>

		/// <p> Change an hex to integer. </p>

		/// <p> e.g., '10' -&gt; 16 </p>

		/// <Param name="strHex"></Param>
		/// <Returns></Returns>
		/// </summary>
		protected int _HexToInt(String strHex) {

			return Int32.Parse(strHex, System.Globalization.NumberStyles.HexNumber);
		}

		/// <summary>
		/// Each padding step appends strSpace once per missing digit. For example, value 10, width
		/// 4 and strSpace "0" give "000A".
		/// </summary>
		protected string _formatter(string strSpace, int nValue, int nWidth) {

			StringBuilder sb = new StringBuilder(nWidth + 1);

			// Change value to hex string
			String strHex = _IntToHex(nValue);

			// Pad a front with blank
			for (int i = 0; i < nWidth - strHex.Length; i++) {
				sb.Append(strSpace);
			}

			// Set hex string of value
			sb.Append(strHex);

			return sb.ToString();
		}
		protected string _ByteArrayToString(byte[] byteArray, int nFromIdx, int nSize) {

			ASCIIEncoding ascii = new ASCIIEncoding();
			int nEnd = 0;
			
			// stop at the first chr(0)
			for (nEnd = 0; nEnd < nSize; nEnd++) {
				// The read is cut at the first zero byte, so a fixed-width field with a terminator
				// yields only its text. Bytes above 127 decode as '?' under ASCIIEncoding.
				if( byteArray[nFromIdx + nEnd] == 0) {
					break;
				}
			}

			return ascii.GetString(byteArray, nFromIdx, nEnd).Trim();
		}


		//===============================================
		// Request Size
		//   System.Int32

		protected static int SNS_MAX_ID_LEN			= 8;
		protected static int SNS_MAX_PASSWD_LEN		= 8;
		protected static int SNS_MAX_MSISDN_LEN		= 12;
		/// <summary>
		/// That is 12 + 9 = 21 characters.
		/// </summary>
		protected static int SNS_MAX_MSISDN_LEN_INTERNATIONAL
			                                        = SNS_MAX_MSISDN_LEN + 9;
		protected static int SNS_MAX_RETID_LEN		= 8; //it was used for each service now
		protected static int SNS_MAX_RETID_LEN_INTERNATIONAL
			                                        = 20; //it was used for each service now
		/// <summary>
		/// With the terminator byte, the message field is 160 bytes. ToDecode and the 7-bit length
		/// checks rely on this value.
		/// </summary>
		public static int    SNS_MAX_MSG_LEN		= 159;
		protected static int SNS_MAX_ORDERTIME_LEN  = 12;

		public static int SNS_REQUEST_SIZE = 217;

		public static int SNS_REQUEST_SIZE_INTERNATIONAL = 238;

		public static int SNS_RESPONSE_SIZE = 189;


		//===============================================
		// Common Field Value

		public static byte SNS_CODING_DEFAULT	= 0;
		public static byte SNS_CODING_ASCII		= 1;
	    public static byte SNS_CODING_BIG5      = SNS_CODING_ASCII;
	    public static byte SNS_CODING_8_BIT		= 244; 
	    public static byte SNS_CODING_BINARY	= 245;
	    public static byte SNS_CODING_UNICODE	= 8; 

	}
}
