/*
 * Converts SMS text to and from byte arrays (ASCII, Big5, big-endian UCS-2), tests whether text
 * stays in printable 7-bit ASCII, counts characters that need an escape byte, and cuts long text
 * into parts. CountTotalSplitSMS and GetSplitSMS both walk the text from its start through
 * _NextSPLIT_MSG. Given the same text, bUDHI and bEnglish, they therefore agree on every part
 * boundary. A caller gets the part count first and passes it back as nTOTAL_SPLIT when asking for
 * each part.
 */
using System;
using System.Text;

namespace TORRERO.SnsClient.Protocol {

	class UtilMessage {

		public readonly static int CODE_PAGE_BIG5     = 950;
	    public readonly static int CODE_PAGE_UCS2_LE  = 1200;
	    public readonly static int CODE_PAGE_WEB      = CODE_PAGE_UCS2_LE;
	    public readonly static int CODE_PAGE_UCS2_BE  = 1201;
	    public readonly static int CODE_PAGE_SENDER   = CODE_PAGE_UCS2_BE;
	    public readonly static int CODE_PAGE_UTF7_UNICODE = 65000;
	    public readonly static int CODE_PAGE_UTF8_UNICODE = 65001;

		public byte[] ToAsciiByteArray(string strMessage) {
		    return Encoding.ASCII.GetBytes(strMessage);
		}

		/// <summary>
		/// Big-endian UCS-2 gives two bytes per character, so a 67-character part becomes 134
		/// bytes.
		/// </summary>
		public byte[] ToUnicodeByteArray(string strMessage) {
		    if (strMessage != null) {
				return Encoding.GetEncoding(CODE_PAGE_UCS2_BE).GetBytes(strMessage);
		    }

		    return null;
		}

		public string ToAsciiMessage(byte[] byteMessage) {
		    if (byteMessage != null) {
				return Encoding.GetEncoding(CODE_PAGE_BIG5).GetString(byteMessage);
		    }

		    return null;
		}

		public string ToUnicodeMessage(byte[] byteMessage) {
		    if (byteMessage != null) {
				return Encoding.GetEncoding(CODE_PAGE_UCS2_BE).GetString(byteMessage);
		    }

		    return null;
		}

	    private int _min(int n1, int n2) { return (n1 <= n2) ? n1 : n2; }

	    /// <summary>
	    /// Null or empty text counts as English. Otherwise every character must be tab, LF, CR or
	    /// in 32 to 127.
	    /// </summary>
	    public bool IsPureEnglishText(string strMessage) {
			if (strMessage != null && strMessage.Length > 0) {
				char[] chars7 = strMessage.ToCharArray();
				
				foreach(char char7 in chars7){
			    
				    // Characters 0 to 31 other than tab, LF and CR fail the check, as does
				    // anything above 127, as in the byte version.
				    if ((char7 < 32 && char7 != 0x09 
						             && char7 != 0x0A 
						             && char7 != 0x0D) || char7 > 127) {
						return false;
				    }
				}
		    }

		    return true;
		}

		public bool IsPureEnglishByteArray(byte[] byteMessage) {
		    if (byteMessage != null && byteMessage.Length > 0) {
				for (int i = 0; i < byteMessage.Length; i++) {
				    byte byte7 = byteMessage[i];
				    if ((byte7 < 32 && byte7 != 0x09 && byte7 != 0x0A && byte7 != 0x0D) || byte7 > 127) {
						return false;
				    }
				}
		    }

		    return true;
		}

		/// <summary>
		/// Only the first nCheckSize bytes are scanned, or fewer if the array is shorter. A null
		/// array yields 0.
		/// </summary>
		public int CountSmsSpecialAscii(byte[] byteMessage, int nCheckSize ) {

			// Counts ECS
			int nEcs = 0;
			if (byteMessage != null) {
				//
				int nMaxBytes = ( byteMessage.Length > nCheckSize ? nCheckSize : byteMessage.Length);

				byte byteNL   = System.Convert.ToByte('\n');
				byte byteCIRC = System.Convert.ToByte('^');
				byte byteOCB  = System.Convert.ToByte('{');
				byte byteCCB  = System.Convert.ToByte('}');
				byte byteES   = System.Convert.ToByte('\\');
				byte byteOSB  = System.Convert.ToByte('[');
				byte byteTIL  = System.Convert.ToByte('~');
				byte byteCSB  = System.Convert.ToByte(']');
				byte byteVB   = System.Convert.ToByte('|');


				for (int k = 0; k < nMaxBytes; k++) {

				    byte byte7 = byteMessage[k];

				    if (byte7 == byteNL || byte7 == byteCIRC || byte7 == byteOCB || byte7 == byteCCB || byte7 == byteES || byte7 == byteOSB ||
							    byte7 == byteTIL || byte7 == byteCSB || byte7 == byteVB ) {
						nEcs++;
				    }
				}
			}
	    
		    return nEcs;
		}

		/// <summary>
		/// Any text that fails IsPureEnglishText yields 0, so non-English text never reserves
		/// escape bytes. Each listed character costs one extra byte, an escape byte, as
		/// _GetGsmEnglishBytes writes it.
		/// </summary>
		public int CountSmsSpecialAscii(string strMessage) {

			if (IsPureEnglishText(strMessage)) {
				// Counts Pure 7-bit Extension ECS (with 2 bytes, except UCS-2)
				int i = 0;

				if (strMessage != null && strMessage.Length > 0) {
					char[] chars = strMessage.ToCharArray();
					
					for (int j = 0; j < strMessage.Length; j++){
						char char7 = chars[j];
						switch(char7) {
							case (char)0x0A:
							case (char)0x5E:
							case (char)0x7B:
							case (char)0x7D:
							case (char)0x5C:
							case (char)0x5B:
							case (char)0x7E:
							case (char)0x5D:
							case (char)0x7C:
							case (char)8364:
								i++;
								break;
							default:
								break;
					    }			
					}
				}

				return i;
		    }

		    return 0;
		}
		/// <summary>
		/// Computes one part starting at nStart and sets nEnd, but leaves nStart for the caller to
		/// advance. English parts hold up to 134 characters with UDHI and 156 without; non-English
		/// parts hold 67 and 66. English parts shrink until length plus escape count fits. For
		/// example, 200 English non-UDHI characters with 3 escapes in the first 156 shrink to 153
		/// if those 153 still hold 3.
		/// </summary>
		private string _NextSPLIT_MSG(String strCUS_MESSAGE, bool bUDHI, int nLen, int nCURR_SPLIT, bool bEnglish, ref int nStart, ref int nEnd) {

			// (*) nCURR_SPLIT: 1-based
			if (bEnglish) {
			    nEnd = _min(nStart + (bUDHI ? 134 : 156), nLen);
			} else {
			    nEnd = _min(nStart + (bUDHI ? 67 : 66), nLen);
			}

			if (bEnglish) {
				while(true) {
					string tempSnsMessage = strCUS_MESSAGE.Substring(nStart, nEnd-nStart);
					int nCount = CountSmsSpecialAscii(tempSnsMessage);
					if(nEnd-nStart+nCount <= (bUDHI ? 134 : 156)) {
						break;
					}
					nEnd--;
				}
			}

		    return strCUS_MESSAGE.Substring(nStart, nEnd-nStart);

		}

		public int CountTotalSplitSMS(String strCUS_MESSAGE, bool bUDHI, bool bEnglish) {

			int nMaxLen = (strCUS_MESSAGE != null) ? strCUS_MESSAGE.Length : 0;
		    if (nMaxLen == 0) {
				bEnglish = true;       // Ignore counting ECS !!!
				return 0; // Default value of nSPLIT_MSG is 0
		    }

			// Counts ECS
		    int nECS = 0;

		    // Escapes are only counted for English text of at most 160 characters. Longer text
		    // keeps nECS at 0 and goes on to splitting.
		    if (bEnglish && nMaxLen <= 160) { // Per the pure 7-bit extention rule,
				// only the last escape character in the concatenated user data
				// will survive the final gateway concatenation reassembly.
				// No need to check > 159, such as 't~t~...~t'
				nECS = CountSmsSpecialAscii(strCUS_MESSAGE);
		    }

		    // Example: 158 English characters with 2 escapes gives 158 <= 158, so one part.
		    // Non-English text fits in one part up to 70 characters.
		    if (((!bEnglish && nMaxLen <= (70/*1 * 67 + 3*/)) || (bEnglish && nMaxLen <= 160 - nECS)) ) {
				return 1; // simply default value (but boundary condition)
		    }

		    int nStart = 0;
		    int nEnd = 0;
		    int nCURR_SPLIT = 1;

		    // Example: 300 English UDHI characters without escapes split at 0-134, 134-268 and
		    // 268-300, so the count is 3.
		    while(true) {
			    _NextSPLIT_MSG(strCUS_MESSAGE, bUDHI, nMaxLen, nCURR_SPLIT, bEnglish, ref nStart, ref nEnd);

				if (nEnd == nMaxLen) {
				    break;
				}

				nStart = nEnd;
				nCURR_SPLIT++;
		    }

		    return nCURR_SPLIT;
		}

		public string GetSplitSMS(String strCUS_MESSAGE, bool bUDHI, int nCURR_SPLIT, int nTOTAL_SPLIT, bool bEnglish) {

			int nMaxLen = (strCUS_MESSAGE != null) ? strCUS_MESSAGE.Length : 0;
		    if (nMaxLen == 0) {
				return null;
		    }
		

		    // Ignore the case of {current split = n, of = n}
		    if (nCURR_SPLIT == 1 && nTOTAL_SPLIT == 1) {
				return strCUS_MESSAGE;
		    }

		    // (*) nCURR_SPLIT: 1-based
		    int nStart = 0;
		    int nEnd = nStart;
		    int i = 1;
		    String SUB_MESSAGE = null;

		    // Parts are recomputed from the start up to nCURR_SPLIT. If nCURR_SPLIT exceeds
		    // nTOTAL_SPLIT, the last part computed is returned.
		    for(i = 1; i <= nTOTAL_SPLIT;i++) {

			    SUB_MESSAGE = _NextSPLIT_MSG(strCUS_MESSAGE,bUDHI,nMaxLen,i,bEnglish,ref nStart,ref nEnd);

				if (i == nCURR_SPLIT) {
				    break;
				}

				nStart = nEnd;
		    }


		    string SnsMessage = null;
		    if (bUDHI) {
				SnsMessage = SUB_MESSAGE;
		    } else {  // For PHS use, not UDHI
				// Without UDHI each part is prefixed, for example "2/3-". The prefix is added
				// after splitting, on top of the part's length.
				SnsMessage = nCURR_SPLIT + "/" + nTOTAL_SPLIT + "-" + SUB_MESSAGE;
		    }

		    return SnsMessage;
		}
	}
}
