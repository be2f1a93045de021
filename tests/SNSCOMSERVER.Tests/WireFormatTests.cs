/*
 * Pins the byte layout of requests that SnsProtocol builds and replies that SnsResponse reads, by
 * reading fields back at fixed offsets. The offsets add up the field sizes in order: 4 + 9 = 13,
 * 13 + 9 = 22, 22 + 22 = 44, 44 + 21 = 65, 65 + 160 = 225, and 225 + 13 = 238. A reply places the
 * sender at 3, the recipient at 16 and the body at 29, and 29 + 160 = 189.
 */
using System;
using System.Text;
using TORRERO.SnsClient.Protocol;
using Xunit;

namespace SNSCOMSERVER.Tests
{
    /// <summary>
    /// The 238-byte request that SnsProtocol builds and the 189-byte reply that SnsResponse reads.
    /// </summary>
    public class WireFormatTests
    {
        // Field offsets of a request: type, coding, len, tran_type, account (9), password (9),
        // number (22), message id (21), message (160), send time (13).
        private const int ACCOUNT = 4, PASSWORD = 13, NUMBER = 22, MESSAGE_ID = 44, MESSAGE = 65, SEND_TIME = 225;

        private readonly SnsProtocol m_protocol = new SnsProtocol();

        /// <summary>
        /// Trailing zero bytes are trimmed, so a value shorter than its field compares as a plain
        /// string.
        /// </summary>
        private static string Text(byte[] byteRequest, int nFrom, int nSize)
        {
            return Encoding.ASCII.GetString(byteRequest, nFrom, nSize).TrimEnd('\0');
        }

        private static byte[] Slice(byte[] byteRequest, int nFrom, int nSize)
        {
            byte[] byteSlice = new byte[nSize];
            Array.Copy(byteRequest, nFrom, byteSlice, 0, nSize);
            return byteSlice;
        }

        [Fact]
        public void Request_FieldsStandAtTheirOffsets()
        {
            byte[] byteCheck = m_protocol.MakeCheckRequest("acct01", "pass01");
            Assert.Equal(238, byteCheck.Length);
            Assert.Equal(SnsRequest.SNS_SERV_CHECK, byteCheck[0]);
            Assert.Equal("acct01", Text(byteCheck, ACCOUNT, 9));
            Assert.Equal("pass01", Text(byteCheck, PASSWORD, 9));

            // A sender 09xxxxxxxx goes out as its last 8 digits; 150 minutes are 2 hours 30.
            byte[] byteSend = m_protocol.MakeSendRequest("0912345678", "0987654321", "Hi", 150);
            Assert.Equal(238, byteSend.Length);
            Assert.Equal(SnsRequest.SNS_SERV_SEND, byteSend[0]);
            Assert.Equal(SnsConstants.SNS_CODING_ASCII, byteSend[1]);
            // The length byte counts the encoded message, 2 for "Hi".
            Assert.Equal(2, byteSend[2]);
            Assert.Equal(SnsRequest.SNS_SEND_NOW, byteSend[3]);
            // On a send the first three bytes of the account field carry expiry hours, minutes and
            // the UDHI flag, so 150 minutes give 2 and 30.
            Assert.Equal(new byte[] { 2, 30, 0 }, Slice(byteSend, ACCOUNT, 3));
            Assert.Equal("0987654321", Text(byteSend, NUMBER, 22));
            // The sender travels in the message-ID field.
            Assert.Equal("12345678", Text(byteSend, MESSAGE_ID, 21));
            Assert.Equal("Hi", Text(byteSend, MESSAGE, 160));
            // An immediate send leaves all 13 send-time bytes zero.
            Assert.Equal(new byte[13], Slice(byteSend, SEND_TIME, 13));

            // Chinese goes as UCS-2 behind the 6-byte header, with the UDHI flag in the account bytes.
            byte[] byteLong = m_protocol.MakeSendLongRequest(null, "0987654321", false, "中文", 7, 1, 2, 0);
            Assert.Equal(SnsConstants.SNS_CODING_UNICODE, byteLong[1]);
            // The length is 10: the 6-byte header plus two UCS-2 characters of 2 bytes each.
            Assert.Equal(10, byteLong[2]);
            Assert.Equal(new byte[] { 0, 0, SnsRequest.SNS_ID2_FLAG_UDHI }, Slice(byteLong, ACCOUNT, 3));
            // The header is 05 00 03, then reference 7, total 2 and part 1; that order differs
            // from the argument order. The byte after the text stays zero.
            Assert.Equal(new byte[] { 0x05, 0x00, 0x03, 7, 2, 1, 0x4E, 0x2D, 0x65, 0x87, 0 }, Slice(byteLong, MESSAGE, 11));

            // The query carries the message ID, and a sender in the message field.
            byte[] byteQuery = m_protocol.MakeQueryRequestWithSubno("123456789", "0987654321", "0000000001");
            Assert.Equal(SnsRequest.SNS_SERV_QUERY_WITH_SUBNO, byteQuery[0]);
            Assert.Equal("0000000001", Text(byteQuery, MESSAGE_ID, 21));
            // The length counts the 9-digit sender written into the message field.
            Assert.Equal(9, byteQuery[2]);
            Assert.Equal("123456789", Text(byteQuery, MESSAGE, 160));
        }

        [Fact]
        public void Request_EnglishEscapesTakeTwoBytes()
        {
            byte[] byteSend = m_protocol.MakeSendRequest(null, "0987654321", "a{b", 0);
            Assert.Equal(4, byteSend[2]);
            // "{" is written as 0x1B 0x28, so three characters give length 4.
            Assert.Equal(new byte[] { 0x61, 0x1B, 0x28, 0x62 }, Slice(byteSend, MESSAGE, 4));
        }

        [Fact]
        public void LongRequest_UnsplitPartIsCutTo134BytesBehindTheHeader()
        {
            byte[] byteLong = m_protocol.MakeSendLongRequest(null, "0987654321", true, new string('a', 150), 1, 1, 2, 0);

            // Of 150 letters only 134 follow the 6-byte header, so the length is 140 and the rest
            // of the 160-byte field stays zero.
            Assert.Equal(140, byteLong[2]);
            Assert.Equal(new byte[] { 0x05, 0x00, 0x03, 1, 2, 1 }, Slice(byteLong, MESSAGE, 6));
            Assert.Equal(new string('a', 134), Text(byteLong, MESSAGE + 6, 134));
            Assert.Equal(new byte[20], Slice(byteLong, MESSAGE + 140, 20));
        }

        /// <summary>
        /// Lays out a reply the way ToDecode reads it, with ASCII numbers at 3 and 16 and the body
        /// at 29; the rest stays zero.
        /// </summary>
        private static byte[] Reply(byte code, byte coding, string strSender, string strRecipient, byte[] byteBuffer)
        {
            byte[] byteReply = new byte[SnsConstants.SNS_RESPONSE_SIZE];
            byteReply[0] = code;
            byteReply[1] = coding;
            byteReply[2] = (byte)byteBuffer.Length;
            Encoding.ASCII.GetBytes(strSender).CopyTo(byteReply, 3);
            Encoding.ASCII.GetBytes(strRecipient).CopyTo(byteReply, 16);
            byteBuffer.CopyTo(byteReply, 29);
            return byteReply;
        }

        [Fact]
        public void Response_DecodesAsciiAndUcs2Replies()
        {
            SnsResponse ascii = new SnsResponse();
            ascii.ToDecode(Reply(0, SnsConstants.SNS_CODING_ASCII, "0912345678", "098765431", Encoding.ASCII.GetBytes("Hello")));
            Assert.Equal(0, ascii.code);
            Assert.Equal(5, ascii.len);
            Assert.Equal("0912345678", ascii.send_msisdn);
            Assert.Equal("098765431", ascii.recv_msisdn);
            Assert.Equal("Hello", ascii.buffer);

            // A UCS-2 body is read two bytes per character, high byte first: 4E 2D and 00 41 give
            // "中A".
            SnsResponse ucs2 = m_protocol.ParseResponse(Reply(0, SnsConstants.SNS_CODING_UNICODE, "", "", new byte[] { 0x4E, 0x2D, 0x00, 0x41 }));
            Assert.Equal("中A", ucs2.buffer);
        }

        [Fact]
        public void Response_Codes11To13AreGlobalOnlyWithTheServersTexts()
        {
            // Codes 11 to 13 are global errors only with the server's texts, since query results
            // share those codes. Code 20 counts even with empty text.
            Assert.True(Decode(11, "Connection number too many").IsGlobalError());
            Assert.True(Decode(12, "Format error: unknown type 9").IsGlobalError());
            Assert.True(Decode(13, "ID/Password has not been checked").IsGlobalError());
            Assert.True(Decode(20, "").IsGlobalError());

            Assert.False(Decode(11, "msisdn error").IsGlobalError());
            Assert.False(Decode(12, "not received").IsGlobalError());
            Assert.False(Decode(13, "equipment error").IsGlobalError());
            Assert.False(Decode(0, "").IsGlobalError());

            // IsQuerySucc is expected true for the final send-failure result but false for code 13
            // carrying the global text.
            Assert.True(m_protocol.IsQuerySucc(Decode(SnsResponse.SNS_QUERY_FINAL_SEND_FAIL, "failed")));
            Assert.False(m_protocol.IsQuerySucc(Decode(13, "ID/Password has not been checked")));
        }

        private static SnsResponse Decode(byte code, string strText)
        {
            // Replies here use coding 0 and empty sender and recipient.
            SnsResponse response = new SnsResponse();
            response.ToDecode(Reply(code, 0, "", "", Encoding.ASCII.GetBytes(strText)));
            return response;
        }
    }
}
