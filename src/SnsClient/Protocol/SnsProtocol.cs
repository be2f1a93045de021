using System;
using System.Text;

namespace TORRERO.SnsClient.Protocol {
	/// <summary>
	/// <p> SnsProtocol provides methods to encode objects to traffics in </p>
	/// <pre>
	///     	byte[]
	///     </pre>
	/// <p> into sending to server, and decode traffics of </p>
	/// <pre>
	///         byte[]
	///     </pre>
	/// <p> returned from server into objects at client end. </p>
	/// </summary>
	public class SnsProtocol {

		private UtilMessage m_util = new UtilMessage();

		public SnsProtocol() {
		}

		//===============================================
		// Utility Functions
		private byte[] _StringToByteArray(String str) {

			byte[] raw = null;
			if (str != null) {
				raw = Encoding.GetEncoding("Big5").GetBytes(str);
			}
			return raw;
		}

		//===============================================
		// Handle Response

		/// <summary>

		/// <p> Parse SnsResponse from server. This function is only available </p>

		/// <p> for below behaviors. i.e., </p>

		/// <p> SMS Queue Check Response, Edit Service Password Response, </p>

		/// <p> SMS Send Response, SMS Query Response, SMS Get Response. </p>

		/// <Param name="byteResponse"></Param>
		/// <Returns></Returns>
		/// </summary>
		public SnsResponse ParseResponse(byte[] byteResponse) {

			SnsResponse _resp = new SnsResponse();
			_resp.ToDecode(byteResponse);
			// ParseResponse only runs ToDecode, so a short or malformed reply surfaces as an
			// exception from the array reads in ToDecode, not as a response code.
			return _resp;
		}

		//===============================================
		// Handle SMS Check (for IDP)

		/// <summary>

		/// <p> Make SMS Check Request for IDP customer in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. This function is only available for </p>

		/// <p> SMS Queue Check by IDP customer. </p>

		/// </summary>
		/// <Param name="strSnsAccount"></Param>
		/// <Param name="strSnsPassword"></Param>
		/// <Returns></Returns>
		public byte[] MakeCheckRequest(String strSnsAccount, String strSnsPassword) {

			SnsRequest _req = new SnsRequest();
			byte[] byteSnsAccount = _StringToByteArray(strSnsAccount);
			byte[] byteSnsPassword = _StringToByteArray(strSnsPassword);

			// The account and password fields are null when the arguments are null, because
			// _StringToByteArray returns null for null input.
			_req.type = SnsRequest.SNS_SERV_CHECK;
			_req.pchID = byteSnsAccount;
			_req.pchPasswd = byteSnsPassword;

			return _req.ToEncode();
		}

		/// <summary>

		/// <p> Check whether SMS Check Response is success or not. This function </p>

		/// <p> is only available for SMS Queue Check by IDP customer. </p>

		/// </summary>
		/// <Param name="resp"></Param>
		/// <Returns></Returns>
		public bool IsLoginSucc(SnsResponse resp) {

			// Login success means only the code SNS_LOGIN_OK, which is 0. Codes 1 to 4 give the
			// reason for a failure.
			if (resp.code != SnsResponse.SNS_LOGIN_OK) {
				return false;
			} else {
				return true;
			}
		}

		//===============================================
		// Handle Edit Password (for IDP)

		/// <summary>

		/// <p> Make Edit Password Request for IDP customer in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. This function is only available for </p>

		/// <p> Edit Service Password by IDP customer.. </p>

		/// </summary>
		/// <Param name="strNewPassword"></Param>
		/// <Returns></Returns>
		public byte[] MakeEditPasswordRequest(String strNewPassword) {

			SnsRequest _req = new SnsRequest();
			byte[] byteNewPassword = _StringToByteArray(strNewPassword);

			_req.type = SnsRequest.SNS_SERV_EDIT_PASSWD;
			_req.pchPasswd = byteNewPassword;

			return _req.ToEncode();
		}

		/// <summary>

		/// <p> Check whether Edit Password Response is success or not. This </p>

		/// <p> function is only available for Edit Service Password by IDP</p>

		/// <p> customer. </p>

		/// </summary>
		/// <Param name="resp"></Param>
		/// <Returns></Returns>
		public bool IsEditPasswordSucc(SnsResponse resp) {

			if (resp.code != SnsResponse.SNS_EDIT_PASSWD_OK) {
				return false;
			} else {
				return true;
			}
		}

		//===============================================
		// Handle SMS Send

		private byte[] _MakeSendRequest(int nServType, String strFromAddr, String strToMsisdn, byte byteCoding, byte[] byteMessage, int nByteLen, bool bUDHI, int nExpiredMinutes) {

			SnsRequest _req = new SnsRequest();
			byte[] byteToMsisdn = _StringToByteArray(strToMsisdn);
			// An empty sender counts as no sender, so pchMessageID is left at whatever SnsRequest
			// holds by default.
			byte[] byteFromAddr = strFromAddr == null || strFromAddr.Length == 0 ? null : _StringToByteArray(strFromAddr);

			// i.e., Send Now

			_req.type = (byte)nServType;

			_req.coding = byteCoding;

			_req.tran_type = SnsRequest.SNS_SEND_NOW;

			_req.pchMsisdn = byteToMsisdn;

			_req.pchMessage = byteMessage;

			// The length byte is capped at 160 even when the message array is longer. With a UDHI
			// body of 134 bytes plus the 6-byte header, the value is 140.
			_req.len = (byte)((nByteLen > 160) ? 160 : nByteLen);

			if (byteFromAddr != null) {
				_req.pchMessageID = byteFromAddr;
			}

			// When nExpiredMinutes is 0 the first two pchID bytes are left as SnsRequest sets
			// them. Otherwise 150 minutes is written as hours 2 and minutes 30. Each value is cast
			// to a byte, so hours above 255 wrap.
			if (nExpiredMinutes != 0) {

				// note: sms_id[0] / 60 ==> hours	; sms_id[1] % 60 ==> mins
				int nHours = nExpiredMinutes / 60;
				int nMins = nExpiredMinutes % 60;

				_req.pchID[0] = (byte)nHours;
				_req.pchID[1] = (byte)nMins;
			}

			// The UDHI flag goes in pchID[2] after the expiry bytes, so the flag and the expiry
			// can be used together.
			if (bUDHI) {
				_req.pchID[2] = SnsRequest.SNS_ID2_FLAG_UDHI;
			}

			return _req.ToEncode();
		}

		/// <summary>
		/// The result is the 6-byte concatenation header followed by at most 134 bytes of payload.
		/// byteCoding is accepted here but not used.
		/// </summary>
		private byte[] _GetUdhiMessage(int nSerno /* message ID */, int nCurrSplit, int nTotalSplit, byte byteCoding, byte[] byteSMS) {

			int nByteLen     = byteSMS.Length;

			if (nByteLen > 134) {
				nByteLen = 134;
			}

			byte[] byteMessage = new byte[nByteLen + 6];

			byte byteUdhl     = 0x05; // length of the following header bytes

			byte byteIei      = 0x00; // concatenated message, eight-bit reference

			byte byteIedl     = 0x03; // length of the element data

			// The reference byte is nSerno modulo 256, so serial numbers 1 and 257 produce the
			// same header reference.
			byte byteSerial   = (byte)(nSerno % 256);  // must be same for all splits of same longmsg

			byte byteTotal    = (byte)nTotalSplit; // total of longmsg, i.e., here shall be > 1

			byte byteCurrNo   = (byte)nCurrSplit; // currently to send, 1 <= X <= total

			byteMessage[0] = byteUdhl;
			byteMessage[1] = byteIei;
			byteMessage[2] = byteIedl;
			byteMessage[3] = byteSerial;
			byteMessage[4] = byteTotal;
			byteMessage[5] = byteCurrNo;

			for (int i = 0; i < nByteLen; i++) {
				byteMessage[i + 6] = byteSMS[i];
			}
			return byteMessage;
		}

		/// <summary>
		/// Escape-prefixed output is produced only when the text has special characters and text
		/// length plus escape count is at most SNS_MAX_MSG_LEN + 1, which is 160. Otherwise each
		/// char is cast straight to a byte. bConvert reports which path was taken.
		/// </summary>
		private byte[] _GetGsmEnglishBytes(string strSMS, out bool bConvert) {
		    byte[] byteMessage = null;
		    bConvert = false;
		    
		    // CountSmsSpecialAscii returns 0 for text that is not pure English, so that text
		    // always takes the plain byte-cast path.
		    int nSpecial = m_util.CountSmsSpecialAscii(strSMS);
		    if( nSpecial >0 && strSMS.Length + nSpecial <= SnsConstants.SNS_MAX_MSG_LEN + 1 ) {
				// Each special character takes two bytes, an escape byte and its mapped value,
				// which is why the array is text length plus nSpecial.
				byteMessage = new byte[strSMS.Length + nSpecial];
				bConvert    = true;

				char[] chars7 = strSMS.ToCharArray();
				
				int nPos = 0;
				int nBytePos = 0;
				while(nPos < strSMS.Length) {

					char char7 = chars7[nPos]; 
					char char7N = '\0';

					// This list of characters must match the cases in
					// UtilMessage.CountSmsSpecialAscii(string). A character mapped here but not
					// counted there would write past the end of the array.
					if (char7 == 0x0A || char7 == 0x0C) {
						char7N = (char)0x0A;
					} else if (char7 == 0x5E) {
						char7N = (char)0x14;
					} else if (char7 == 0x7B) {
						char7N = (char)0x28;
					} else if (char7 == 0x7D) {
						char7N = (char)0x29;
					} else if (char7 == 0x5C) {
						char7N = (char)0x2F;
					} else if (char7 == 0x5B) {
						char7N = (char)0x3C;
					} else if (char7 == 0x7E) {
						char7N = (char)0x3D;
					} else if (char7 == 0x5D) {
						char7N = (char)0x3E;
					} else if (char7 == 0x7C) {
						char7N = (char)0x40;
					} else if(char7 == '€' || char7 == 8364) {
						char7N = (char)0x65;				
					}
					
					if(char7N == '\0') {
						byte byte7 = (byte)char7;
						byteMessage[nBytePos++] = byte7; 
					}else {
						byte byte7U = 0x1B;
						byte byte7N = (byte)char7N;
						byteMessage[nBytePos++] = byte7U; 
						byteMessage[nBytePos++] = byte7N; 
					}

					nPos++;			
				}
				
			} else {
				// Casting a char to a byte keeps only its low 8 bits.
				byteMessage = new byte[strSMS.Length];

				char[] chars7 = strSMS.ToCharArray();
				
				for(int i = 0; i < strSMS.Length; i++) {
					
					char char7 = chars7[i]; 
				    byte byte7 = (byte)char7;               
				    byteMessage[i] = byte7;
				}
			}
		    return byteMessage;
		}
		/// <summary>
		/// In English text, the ASCII coding byte is paired with the GSM-style escaped bytes, and
		/// Unicode text is sent as UCS-2 big-endian bytes.
		/// </summary>
		private byte[] _MakeSendSmsRequest(int nServType, String strFromAddr, String strToMsisdn, bool bEnglish, String strSMS, bool bUDHI, int nSerno, int nCurrSplit, int nTotalSplit, int nExpiredMinutes) {

			byte byteCoding = bEnglish ? SnsConstants.SNS_CODING_ASCII : SnsConstants.SNS_CODING_UNICODE;

			byte[] byteMessage = null;

			if (bUDHI) {

				byte[] byteSMS = null;
				
				if (bEnglish) {
					
				    bool bConvert = false;
					byteSMS = _GetGsmEnglishBytes(strSMS, out bConvert);						
				} else {
					byteSMS = m_util.ToUnicodeByteArray(strSMS);
				}
				
				byteMessage = _GetUdhiMessage(nSerno, nCurrSplit, nTotalSplit, byteCoding, byteSMS);
				
			} else {
				if (bEnglish) {
				    bool bConvert = false;
					byteMessage = _GetGsmEnglishBytes(strSMS, out bConvert);						
				} else {
					byteMessage = m_util.ToUnicodeByteArray(strSMS);		
				}
			}
			
			// The byte length is taken after escaping and after any UDHI header is added. A UDHI
			// part is therefore 6 bytes longer than its payload.
			int nByteLen = byteMessage.Length;

			return _MakeSendRequest(nServType, strFromAddr, strToMsisdn, byteCoding, byteMessage, nByteLen, bUDHI, nExpiredMinutes);
		}

		/// <summary>

		/// <p> Make SMS Send Request in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. </p>

		/// </summary>
		/// <Param name="strFromMsisdn"></Param>
		/// <Param name="strToMsisdn"></Param>
		/// <Param name="strSMS"></Param>
		/// <Param name="nExpiredMinutes"></Param>
		/// <Returns></Returns>
		public byte[] MakeSendRequest(String strFromMsisdn, String strToMsisdn, String strSMS, int nExpiredMinutes) {

			// A 10-digit sender number that starts with "09" is sent as its last 8 digits. For
			// example, "0912345678" becomes "12345678". Any other sender is passed through
			// unchanged.
			String temp_strFromMsisdn = strFromMsisdn != null && strFromMsisdn.StartsWith("09") && strFromMsisdn.Length == 10 ? strFromMsisdn.Substring(2, 8) : strFromMsisdn;

			// The coding is chosen automatically here, whereas the long-message variants take
			// bEnglish from the caller. The caller's value must match the flag used when the text
			// was split.
			bool bEnglish = m_util.IsPureEnglishText(strSMS);
			bool bUDHI = false;
			int nSerno = 0;    // message ID generated by users totaly
			int nCurrSplit = 0;// no use for non-UDHI bcz there is only one sms
			int nTotalSplit = 0;// no use for non-UDHI bcz there is only one sms

			return _MakeSendSmsRequest(SnsRequest.SNS_SERV_SEND, temp_strFromMsisdn, strToMsisdn, bEnglish, strSMS, bUDHI, nSerno, nCurrSplit, nTotalSplit, nExpiredMinutes);
		}

		/// <summary>

		/// <p> Make SMS Send Request in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format with UDHI flag on. </p>

		/// </summary>
		/// <Param name="strFromMsisdn"></Param>
		/// <Param name="strToMsisdn"></Param>
		/// <Param name="bEnglish"></Param>
		/// <Param name="strSMS"></Param>
		/// <Param name="nSerno"></Param>
		/// <Param name="nCurrSplit"></Param>
		/// <Param name="nTotalSplit"></Param>
		/// <Param name="nExpiredMinutes"></Param>
		/// <Returns></Returns>
		public byte[] MakeSendLongRequest(String strFromMsisdn, String strToMsisdn, bool bEnglish, String strSMS, int nSerno, int nCurrSplit, int nTotalSplit, int nExpiredMinutes) {

			// The parts of one long message must all carry the same nSerno and nTotalSplit.
			// nCurrSplit runs from 1 to nTotalSplit.
			String temp_strFromMsisdn = strFromMsisdn != null && strFromMsisdn.StartsWith("09") && strFromMsisdn.Length == 10 ? strFromMsisdn.Substring(2, 8) : strFromMsisdn;

			bool bUDHI = true;

			return _MakeSendSmsRequest(SnsRequest.SNS_SERV_SEND, temp_strFromMsisdn, strToMsisdn, bEnglish, strSMS, bUDHI, nSerno, nCurrSplit, nTotalSplit, nExpiredMinutes);
		}

		//
		// Make SMS Send Request with sub-id no. (For IDP)
		//

		/// <summary>

		/// <p> Make SMS Send Request with sub-id no. in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. This function is only available for SMS Send by IDP</p>

		/// <p> customer. </p>

		/// </summary>
		/// <Param name="strFromSubno"></Param>
		/// <Param name="strToMsisdn"></Param>
		/// <Param name="strSMS"></Param>
		/// <Param name="nExpiredMinutes"></Param>
		/// <Returns></Returns>
		public byte[] MakeSendRequestWithSubno(String strFromSubno, String strToMsisdn, String strSMS, int nExpiredMinutes) {

			// Sub-numbers longer than 9 characters are cut to their first 9 characters.
			String temp_strFromSubno = strFromSubno != null && strFromSubno.Length > 9 ? strFromSubno.Substring(0, 9) : strFromSubno;

			bool bEnglish = m_util.IsPureEnglishText(strSMS);
			bool bUDHI = false;
			int nSerno = 0;	   // message ID generated by users totaly
			int nCurrSplit = 0;// no use for non-UDHI bcz there is only one sms
			int nTotalSplit = 0;// no use for non-UDHI bcz there is only one sms

			return _MakeSendSmsRequest(SnsRequest.SNS_SERV_SEND_WITH_SUBNO, temp_strFromSubno, strToMsisdn, bEnglish, strSMS, bUDHI, nSerno, nCurrSplit, nTotalSplit, nExpiredMinutes);
		}

		/// <summary>

		/// <p> Make SMS Send Request with sub-id no. in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format with UDHI flag on. This function is only </p>

		/// <p> available for SMS Send by IDP customer. </p>

		/// </summary>
		/// <Param name="strFromSubno"></Param>
		/// <Param name="strToMsisdn"></Param>
		/// <Param name="bEnglish"></Param>
		/// <Param name="strSMS"></Param>
		/// <Param name="nSerno"></Param>
		/// <Param name="nCurrSplit"></Param>
		/// <Param name="nTotalSplit"></Param>
		/// <Param name="nExpiredMinutes"></Param>
		/// <Returns></Returns>
		public byte[] MakeSendLongRequestWithSubno(String strFromSubno, String strToMsisdn, bool bEnglish, String strSMS, int nSerno, int nCurrSplit, int nTotalSplit, int nExpiredMinutes) {

			String temp_strFromSubno = strFromSubno != null && strFromSubno.Length > 9 ? strFromSubno.Substring(0, 9) : strFromSubno;

			bool bUDHI = true;

			return _MakeSendSmsRequest(SnsRequest.SNS_SERV_SEND_WITH_SUBNO, temp_strFromSubno, strToMsisdn, bEnglish, strSMS, bUDHI, nSerno, nCurrSplit, nTotalSplit, nExpiredMinutes);
		}

		//
		// Make SMS Send Request with receiver sub-id no. (For IDP)
		//

		/// <summary>

		/// <p> Make SMS Send Request in with receiver sub-id no. </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. This function is only available for SMS Send by IDP</p>

		/// <p> customer. </p>

		/// </summary>
		/// <Param name="strFromMsisdn"></Param>
		/// <Param name="strToSubno"></Param>
		/// <Param name="strSMS"></Param>
		/// <Param name="nExpiredMinutes"></Param>
		/// <Returns></Returns>
		public byte[] MakeSendRequestWithRecvSubno(String strFromMsisdn, String strToSubno, String strSMS, int nExpiredMinutes) {

			String temp_strToSubno = strToSubno != null && strToSubno.Length > 9 ? strToSubno.Substring(0, 9) : strToSubno;

			bool bEnglish = m_util.IsPureEnglishText(strSMS);
			bool bUDHI = false;
			int nSerno = 0;    // message ID generated by users totaly
			int nCurrSplit = 0;// no use for non-UDHI bcz there is only one sms
			int nTotalSplit = 0;// no use for non-UDHI bcz there is only one sms

			return _MakeSendSmsRequest(SnsRequest.SNS_SERV_SEND_WITH_RECV_SUBNO, strFromMsisdn, temp_strToSubno, bEnglish, strSMS, bUDHI, nSerno, nCurrSplit, nTotalSplit, nExpiredMinutes);
		}

		/// <summary>

		/// <p> Make SMS Send Request with receiver sub-id no. in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format with UDHI flag on. This function is only available for </p>

		/// <p> SMS Send by IDP customer. </p>

		/// </summary>
		/// <Param name="strFromMsisdn"></Param>
		/// <Param name="strToSubno"></Param>
		/// <Param name="bEnglish"></Param>
		/// <Param name="strSMS"></Param>
		/// <Param name="nSerno"></Param>
		/// <Param name="nCurrSplit"></Param>
		/// <Param name="nTotalSplit"></Param>
		/// <Param name="nExpiredMinutes"></Param>
		/// <Returns></Returns>
		public byte[] MakeSendLongRequestWithRecvSubno(String strFromMsisdn, String strToSubno, bool bEnglish, String strSMS, int nSerno, int nCurrSplit, int nTotalSplit, int nExpiredMinutes) {

			String temp_strToSubno = strToSubno != null && strToSubno.Length > 9 ? strToSubno.Substring(0, 9) : strToSubno;

			bool bUDHI = true;

			return _MakeSendSmsRequest(SnsRequest.SNS_SERV_SEND_WITH_RECV_SUBNO, strFromMsisdn, temp_strToSubno, bEnglish, strSMS, bUDHI, nSerno, nCurrSplit, nTotalSplit, nExpiredMinutes);
		}

		//
		// Make SMS Send Request with both sender and receiver sub-id no. (For IDP)
		//

		/// <summary>

		/// <p> Make SMS Send Request with both sender and receiver sub-id no. in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. This function is only available for SMS Send by IDP</p>

		/// <p> customer. </p>

		/// </summary>
		/// <Param name="strFromSubno"></Param>
		/// <Param name="strToSubno"></Param>
		/// <Param name="strSMS"></Param>
		/// <Param name="nExpiredMinutes"></Param>
		/// <Returns></Returns>
		public byte[] MakeSendRequestWithAllSubno(String strFromSubno, String strToSubno, String strSMS, int nExpiredMinutes) {

			String temp_strFromSubno = strFromSubno != null && strFromSubno.Length > 9 ? strFromSubno.Substring(0, 9) : strFromSubno;
			String temp_strToSubno = strToSubno != null && strToSubno.Length > 9 ? strToSubno.Substring(0, 9) : strToSubno;

			bool bEnglish = m_util.IsPureEnglishText(strSMS);
			bool bUDHI = false;
			int nSerno = 0;    // message ID generated by users totaly
			int nCurrSplit = 0;// no use for non-UDHI bcz there is only one sms
			int nTotalSplit = 0;// no use for non-UDHI bcz there is only one sms

			return _MakeSendSmsRequest(SnsRequest.SNS_SERV_SEND_WITH_ALL_SUBNO, temp_strFromSubno, temp_strToSubno, bEnglish, strSMS, bUDHI, nSerno, nCurrSplit, nTotalSplit, nExpiredMinutes);
		}

		/// <summary>

		/// <p> Make SMS Send Request with both sender and receiver sub-id no. in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format with UDHI flag on. This function is only available for </p>

		/// <p> SMS Send by IDP customer. </p>

		/// </summary>
		/// <Param name="strFromSubno"></Param>
		/// <Param name="strToSubno"></Param>
		/// <Param name="bEnglish"></Param>
		/// <Param name="strSMS"></Param>
		/// <Param name="nSerno"></Param>
		/// <Param name="nCurrSplit"></Param>
		/// <Param name="nTotalSplit"></Param>
		/// <Param name="nExpiredMinutes"></Param>
		/// <Returns></Returns>
		public byte[] MakeSendLongRequestWithAllSubno(String strFromSubno, String strToSubno, bool bEnglish, String strSMS, int nSerno, int nCurrSplit, int nTotalSplit, int nExpiredMinutes) {

			String temp_strFromSubno = strFromSubno != null && strFromSubno.Length > 9 ? strFromSubno.Substring(0, 9) : strFromSubno;
			String temp_strToSubno = strToSubno != null && strToSubno.Length > 9 ? strToSubno.Substring(0, 9) : strToSubno;

			bool bUDHI = true;

			return _MakeSendSmsRequest(SnsRequest.SNS_SERV_SEND_WITH_ALL_SUBNO, temp_strFromSubno, temp_strToSubno, bEnglish, strSMS, bUDHI, nSerno, nCurrSplit, nTotalSplit, nExpiredMinutes);
		}

		//
		// Make Binary SMS Send Request
		//

		/// <summary>

		/// <p> Make Binary SMS Send Request with or withou UDHI in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. This function is available for SMS Send by all </p>

		/// <p> customers. </p>

		/// </summary>
		/// <Param name="strFromAddr"></Param>
		/// <Param name="strToMsisdn"></Param>
		/// <Param name="bUDHI"></Param>
		/// <Param name="byteCoding"></Param>
		/// <Param name="byteMessage"></Param>
		/// <Param name="nByteLen"></Param>
		/// <Param name="nExpiredMinutes"></Param>
		/// <Returns></Returns>
		public byte[] MakeSendBinaryRequest(String strFromAddr, String strToMsisdn, bool bUDHI, byte byteCoding, byte[] byteMessage, int nByteLen, int nExpiredMinutes) {

			// The caller supplies the coding and bytes unchanged. nByteLen is still capped at 160,
			// and with bUDHI the caller's bytes must already hold the header.
			return _MakeSendRequest(SnsRequest.SNS_SERV_SEND, strFromAddr, strToMsisdn, byteCoding, byteMessage, nByteLen, bUDHI, nExpiredMinutes);
		}

		/// <summary>

		/// <p> Make Binary SMS Send Request with coding in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. This function is available for SMS Send by all </p>

		/// <p> customers. </p>

		/// </summary>
		/// <Param name="strFromAddr"></Param>
		/// <Param name="strToMsisdn"></Param>
		/// <Param name="byteCoding"></Param>
		/// <Param name="byteMessage"></Param>
		/// <Param name="nByteLen"></Param>
		/// <Param name="nExpiredMinutes"></Param>
		/// <Returns></Returns>
		public byte[] MakeSendRequest(String strFromAddr, String strToMsisdn, byte byteCoding, byte[] byteMessage, int nByteLen, int nExpiredMinutes) {

			bool bUDHI = false;

			return _MakeSendRequest(SnsRequest.SNS_SERV_SEND, strFromAddr, strToMsisdn, byteCoding, byteMessage, nByteLen, bUDHI, nExpiredMinutes);
		}

		/// <summary>

		/// <p> Check whether SMS Send Response is success or not. </p>

		/// </summary>
		/// <Param name="resp"></Param>
		/// <Returns></Returns>
		public bool IsSendSucc(SnsResponse resp) {

			if (resp.code != SnsResponse.SNS_SEND_OK) {
				return false;
			} else {
				return true;
			}
		}

		/// <summary>

		/// <p> Get message ID from SMS Send Response. This function is only </p>

		/// <p> available for SMS Send Message. </p>

		/// </summary>
		/// <Param name="resp"></Param>
		/// <Returns></Returns>
		public String GetMessageID(SnsResponse resp) {

			// The message ID is the decoded response buffer, so it is valid only for a response
			// read after a send.
			return resp.buffer;
		}

		//===============================================
		// SMS Query Protocol

		private byte[] _MakeQueryRequest(int nServType, String strFromAddr, String strToMsisdn, String strMsgID) {

			SnsRequest _req = new SnsRequest();
			byte[] byteToMsisdn = _StringToByteArray(strToMsisdn);
			byte[] byteMsgID = _StringToByteArray(strMsgID);

			_req.type = (byte)nServType;

			_req.pchMsisdn = byteToMsisdn;

			_req.pchMessageID = byteMsgID;

			// When a sender address is given, it is carried in the message field and its byte
			// length in len. With no sender, both fields stay at their defaults.
			if (strFromAddr != null && strFromAddr.Length > 0) {
				byte[] byteFromAddr = _StringToByteArray(strFromAddr);
				_req.pchMessage = byteFromAddr;

				_req.len = (byte)byteFromAddr.Length;
			}

			return _req.ToEncode();
		}

		//
		// Make SMS Query Request (For ISP & IDP)
		//

		/// <summary>

		/// <p> Make SMS Query Request in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. </p>

		/// </summary>
		/// <Param name="strFromMsisdn"></Param>
		/// <Param name="strToMsisdn"></Param>
		/// <Param name="strMsgID"></Param>
		/// <Returns></Returns>
		public byte[] MakeQueryRequest(String strFromMsisdn, String strToMsisdn, String strMsgID) {

			return _MakeQueryRequest(SnsRequest.SNS_SERV_QUERY, strFromMsisdn, strToMsisdn, strMsgID);
		}

		//
		// Make SMS Query Request with sub-id no. (For IDP)
		//

		/// <summary>

		/// <p> Make SMS Query Request that is marked sub-id no. in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. This function is only available for SMS Query by IDP</p>

		/// <p> customer. </p>

		/// </summary>
		/// <Param name="strFromSubno"></Param>
		/// <Param name="strToMsisdn"></Param>
		/// <Param name="strMsgID"></Param>
		/// <Returns></Returns>
		public byte[] MakeQueryRequestWithSubno(String strFromSubno, String strToMsisdn, String strMsgID) {

			String temp_strFromSubno = strFromSubno != null && strFromSubno.Length > 9 ? strFromSubno.Substring(0, 9) : strFromSubno;

			return _MakeQueryRequest(SnsRequest.SNS_SERV_QUERY_WITH_SUBNO, temp_strFromSubno, strToMsisdn, strMsgID);
		}

		/// <summary>

		/// <p> Make SMS Query Request with receiver sub-id no. in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. This function is only available for SMS Send by IDP</p>

		/// <p> customer. </p>

		/// </summary>
		/// <Param name="strFromMsisdn"></Param>
		/// <Param name="strToSubno"></Param>
		/// <Param name="strMsgID"></Param>
		/// <Returns></Returns>
		public byte[] MakeQueryRequestWithRecvSubno(String strFromMsisdn, String strToSubno, String strMsgID) {

			String temp_strToSubno = strToSubno != null && strToSubno.Length > 9 ? strToSubno.Substring(0, 9) : strToSubno;

			return _MakeQueryRequest(SnsRequest.SNS_SERV_QUERY_WITH_RECV_SUBNO, strFromMsisdn, temp_strToSubno, strMsgID);
		}

		/// <summary>

		/// <p> Make SMS Query Request with sender/receiver sub-id no. in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. This function is only available </p>

		/// <p> for SMS Query by IDP customer. </p>

		/// </summary>
		/// <Param name="strFromSubno"></Param>
		/// <Param name="strToSubno"></Param>
		/// <Param name="strMsgID"></Param>
		/// <Returns></Returns>
		public byte[] MakeQueryRequestWithAllSubno(String strFromSubno, String strToSubno, String strMsgID) {

			String temp_strFromSubno = strFromSubno != null && strFromSubno.Length > 9 ? strFromSubno.Substring(0, 9) : strFromSubno;
			String temp_strToSubno = strToSubno != null && strToSubno.Length > 9 ? strToSubno.Substring(0, 9) : strToSubno;

			return _MakeQueryRequest(SnsRequest.SNS_SERV_QUERY_WITH_ALL_SUBNO, temp_strFromSubno, temp_strToSubno, strMsgID);
		}

		/// <summary>

		/// <p> Check whether SMS Query Response is success or not. </p>

		/// </summary>
		/// <Param name="resp"></Param>
		/// <Returns></Returns>
		public bool IsQuerySucc(SnsResponse resp) {

			// A query counts as successful unless its code is a global error. Delivery codes such
			// as SNS_QUERY_FINAL_SEND_FAIL still return true, so callers must check resp.code
			// themselves.
			if (resp.IsGlobalError()) {
				return false;
			}

			return true;
		}

		//===============================================
		// SMS Get Protocol

		/// <summary>

		/// <p> Make SMS Get Request in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. </p>

		/// </summary>
		/// <Returns></Returns>
		public byte[] MakeGetRequest() {

			SnsRequest _req = new SnsRequest();
			_req.type = SnsRequest.SNS_SERV_GET;

			return _req.ToEncode();
		}

		/// <summary>

		/// <p> Check whether SMS Get Response is success or not. </p>

		/// </summary>
		/// <Param name="resp"></Param>
		/// <Returns></Returns>
		public bool IsGetSucc(SnsResponse resp) {

			// SNS_GET_NODATA also counts as success. It means the request worked but no message
			// was waiting.
			if (resp.code != SnsResponse.SNS_GET_OK && resp.code != SnsResponse.SNS_GET_NODATA) {
				return false;
			} else {
				return true;
			}
		}

		//===============================================
		// SMS Link Protocol

		/// <summary>

		/// <p> Make SMS Link Request in </p>

		/// <pre>
		///           byte[]
		///     </pre>

		/// <p> format. </p>

		/// </summary>
		/// <Returns></Returns>
		public byte[] MakeLinkRequest() {

			SnsRequest _req = new SnsRequest();
			_req.type = SnsRequest.SNS_SERV_LINK;

			return _req.ToEncode();
		}

		/// <summary>

		/// <p> Check whether SMS Link is alive or not. </p>

		/// </summary>
		/// <Param name="resp"></Param>
		/// <Returns></Returns>
		public bool IsLinkSucc(SnsResponse resp) {

			if (resp.code != SnsResponse.SNS_LINK_OK) {
				return false;
			} else {
				return true;
			}
		}
	}
}
