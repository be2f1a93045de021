/*
 * Drives SnsComObject3 through whole exchanges with a GatewayServer on a free loopback port. xUnit
 * builds a new instance for each test, so the constructor starts a fresh server and points a fresh
 * client at it, and Dispose logs out and stops it. The server keeps sent messages and password
 * changes only in memory. Its inbox holds what was sent to numbers starting with ACCOUNT. The
 * tests expect 0 for success, -1 with no connection or a lost one, -2 for rejected arguments, and
 * positive codes for refusals or empty answers.
 */
using System;
using SnsGateway;
using TORRERO.SNSCOMSERVER;
using Xunit;

namespace SNSCOMSERVER.Tests
{
    /// <summary>
    /// The jobs of SnsComObject3 that talk to the gateway, each against its own stand-in server
    /// on 127.0.0.1. Numbers that start with the account land in the account's inbox.
    /// </summary>
    public class GatewayJobTests : IDisposable
    {
        private const string ACCOUNT = "09876543";
        private const string PASSWORD = "abc12345";
        /// <summary>
        /// MOBILE begins with ACCOUNT's eight digits, so the server also puts anything sent to it
        /// in the account's inbox.
        /// </summary>
        private const string MOBILE = "0987654321";

        /// <summary>
        /// Port 0 lets the listener take any free port, which Port then reports, so each test has a
        /// server of its own.
        /// </summary>
        private readonly GatewayServer m_server = new GatewayServer(0, ACCOUNT, PASSWORD);
        private readonly SnsComObject3 m_sns = new SnsComObject3();

        public GatewayJobTests()
        {
            m_server.Start();
            m_sns.InitRemoteServer("127.0.0.1", m_server.Port.ToString(), ACCOUNT, PASSWORD);
        }

        public void Dispose()
        {
            m_sns.Logout();
            m_server.Stop();
        }

        [Fact]
        public void Login_IsBind_Logout()
        {
            Assert.False(m_sns.IsBind());
            Assert.Equal(0, m_sns.Login());
            Assert.True(m_sns.IsBind());
            m_sns.Logout();
            Assert.False(m_sns.IsBind());
            // After Logout there is no connection, so EnquireLink is expected to give -1.
            Assert.Equal(-1, m_sns.EnquireLink());
        }

        [Fact]
        public void Login_Refused()
        {
            string strPort = m_server.Port.ToString();

            m_sns.InitRemoteServer("127.0.0.1", strPort, ACCOUNT, "wrong123");
            // The server answers a wrong password with its login-failure code, which Login is
            // expected to report as 1.
            Assert.Equal(1, m_sns.Login());
            Assert.False(m_sns.IsBind());

            m_sns.InitRemoteServer("127.0.0.1", strPort, "", PASSWORD);
            // Each InitRemoteServer call replaces the earlier settings. An empty account, a null
            // password and three ports for two addresses are each expected to give -2.
            Assert.Equal(-2, m_sns.Login());
            m_sns.InitRemoteServer("127.0.0.1", strPort, ACCOUNT, null);
            Assert.Equal(-2, m_sns.Login());
            m_sns.InitRemoteServer("127.0.0.1,127.0.0.1", strPort + "," + strPort + "," + strPort, ACCOUNT, PASSWORD);
            Assert.Equal(-2, m_sns.Login());
            Assert.False(m_sns.IsBind());
        }

        [Fact]
        public void Login_FailsOverToTheNextServer()
        {
            // Nothing listens on 127.0.0.2, so the first entry refuses; one port serves both.
            m_sns.InitRemoteServer("127.0.0.2,127.0.0.1", m_server.Port.ToString(), ACCOUNT, PASSWORD);

            Assert.Equal(-1, m_sns.Login());
            Assert.Equal("127.0.0.1", m_sns.GetServerIP());
            Assert.Equal(m_server.Port, m_sns.GetServerPort());
            Assert.Equal(0, m_sns.Login());
        }

        [Fact]
        public void EditPassword_OnlyTheNewPasswordLogsInAfter()
        {
            Assert.Equal(0, m_sns.Login());
            // Passwords of three, seven and nine characters are rejected with -2. The
            // eight-character one is accepted, and the server keeps it as the account's password
            // from then on.
            Assert.Equal(-2, m_sns.EditPassword("ab1"));
            Assert.Equal(-2, m_sns.EditPassword("abcdefg"));
            Assert.Equal(-2, m_sns.EditPassword("123456789"));
            Assert.Equal(0, m_sns.EditPassword("new12345"));

            // This object logs in again with the new password; another with the old one fails.
            Assert.Equal(0, m_sns.Login());
            // A second client with the old password is refused with 1, because the running server
            // now holds only the new one.
            SnsComObject3 old = new SnsComObject3();
            old.InitRemoteServer("127.0.0.1", m_server.Port.ToString(), ACCOUNT, PASSWORD);
            Assert.Equal(1, old.Login());
        }

        [Fact]
        public void SubmitMessage_EnglishAndChineseGetMessageIDs()
        {
            Assert.Equal(0, m_sns.Login());

            // The server numbers messages from a counter as ten-digit IDs, so two sends give
            // different IDs.
            Assert.Equal(0, m_sns.SubmitMessage("0912345678", MOBILE, "Hello", 0));
            string strFirstID = m_sns.GetMsgID();
            Assert.False(String.IsNullOrEmpty(strFirstID));
            Assert.Equal(0, m_sns.SubmitMessage(null, "+886987654321", "中文訊息", 1440));
            Assert.NotEqual(strFirstID, m_sns.GetMsgID());
        }

        [Fact]
        public void SubmitMessage_RejectedArguments()
        {
            Assert.Equal(-1, m_sns.SubmitMessage(null, MOBILE, "not logged in", 0));
            Assert.Equal(0, m_sns.Login());

            // Each of these gives -2: a 5-digit or 8-digit recipient, the 08 sender, empty text,
            // and expiry minutes of 1441 or -1. The description is the last rejection's, and the
            // connection stays bound.
            Assert.Equal(-2, m_sns.SubmitMessage(null, "12345", "Hello", 0));
            Assert.Equal(-2, m_sns.SubmitMessage(null, "09876543", "Hello", 0));
            Assert.Equal(-2, m_sns.SubmitMessage("0812345678", MOBILE, "Hello", 0));
            Assert.Equal(-2, m_sns.SubmitMessage(null, MOBILE, "", 0));
            Assert.Equal(-2, m_sns.SubmitMessage(null, MOBILE, "Hello", 1441));
            Assert.Equal(-2, m_sns.SubmitMessage(null, MOBILE, "Hello", -1));
            Assert.Equal("invalid expired minutes (0-1440)", m_sns.GetRespDesc());
            Assert.True(m_sns.IsBind());
        }

        [Fact]
        public void SubnoForms_SendAndQueryTheirMessages()
        {
            Assert.Equal(0, m_sns.Login());

            Assert.Equal(0, m_sns.SubmitMessageWithSubno("123456789", MOBILE, "with subno", 0));
            Assert.Equal(0, m_sns.QueryMessageStatusWithSubno("123456789", MOBILE, m_sns.GetMsgID()));
            // A sub-number of 10 digits is cut to 9, on the send as on the query.
            Assert.Equal(0, m_sns.SubmitMessageWithRecvSubno("0912345678", "0987654310", "with recv subno", 0));
            Assert.Equal(0, m_sns.QueryMessageStatusWithRecvSubno("0912345678", "098765431", m_sns.GetMsgID()));
            Assert.Equal(0, m_sns.SubmitMessageWithAllSubno("123456789", "098765432", "with all subno", 0));
            // The query's ten-digit numbers cut to the nine that were sent: 1234567890 becomes
            // 123456789, and 0987654329 becomes 098765432. The server matches on message ID and
            // recipient only, so the recipient cut is what finds the message.
            Assert.Equal(0, m_sns.QueryMessageStatusWithAllSubno("1234567890", "0987654329", m_sns.GetMsgID()));

            // An 8-digit sender sub-number, a 12-digit recipient and a 4-digit recipient are each
            // rejected with -2.
            Assert.Equal(-2, m_sns.SubmitMessageWithSubno("12345678", MOBILE, "short subno", 0));
            Assert.Equal(-2, m_sns.SubmitMessageWithRecvSubno(null, MOBILE + "12", "long subno", 0));
            Assert.Equal(-2, m_sns.QueryMessageStatusWithAllSubno("123456789", "0987", m_sns.GetMsgID()));
        }

        [Fact]
        public void SubmitLongMessage_EachSplitPartIsSent()
        {
            Assert.Equal(0, m_sns.Login());
            string strText = new string('x', 300);
            int nTotal = m_sns.GetTotalSplit(strText, true, true);
            Assert.Equal(3, nTotal);

            for (int nPart = 1; nPart <= nTotal; nPart++)
            {
                string strPart = m_sns.GetSplitSMS(strText, true, nPart, nTotal, true);
                // Each part goes out with reference 42 and its own index and total, gets its own
                // message ID, and is found by the query.
                Assert.Equal(0, m_sns.SubmitLongMessage(null, MOBILE, true, true, strPart, 42, nPart, nTotal, 0));
                Assert.Equal(0, m_sns.QueryMessageStatus(null, MOBILE, m_sns.GetMsgID()));
            }

            // Part numbers 0 and 4 fall outside 1 to 3.
            Assert.Equal(-2, m_sns.SubmitLongMessage(null, MOBILE, true, true, "part", 42, 0, 3, 0));
            Assert.Equal(-2, m_sns.SubmitLongMessage(null, MOBILE, true, true, "part", 42, 4, 3, 0));
        }

        [Fact]
        public void SubmitBinary_FromHex()
        {
            Assert.Equal(0, m_sns.Login());

            // The length 14 covers only "48 65 6C 6C 6F", so the trailing 21 is left out and the
            // inbox gives back "Hello". That binary message is not reported as English.
            Assert.Equal(0, m_sns.SubmitBinaryMessage(null, MOBILE, 0, 245, "48 65 6C 6C 6F 21", 14, 0));
            Assert.Equal(0, m_sns.GetMessage());
            Assert.Equal("Hello", m_sns.GetRecvSMS());
            Assert.False(m_sns.GetIsEnglish());

            Assert.Equal(0, m_sns.SubmitBinaryHexMessage(null, "098765431", 1, 245, "05 00 03 01 01 01 41", 7, 0));
            Assert.False(String.IsNullOrEmpty(m_sns.GetMsgID()));

            // Each of these gives -2: a UDHI value of 2, 256 in the fourth argument, a length of 3
            // over a two-character string, and non-hex text.
            Assert.Equal(-2, m_sns.SubmitBinaryMessage(null, MOBILE, 2, 245, "41", 2, 0));
            Assert.Equal(-2, m_sns.SubmitBinaryHexMessage(null, MOBILE, 0, 256, "41", 1, 0));
            Assert.Equal(-2, m_sns.SubmitBinaryMessage(null, MOBILE, 0, 245, "41", 3, 0));
            Assert.Equal(-2, m_sns.SubmitBinaryHexMessage(null, MOBILE, 0, 245, "ZZ", 1, 0));
        }

        [Fact]
        public void QueryMessageStatus_ByMessageID()
        {
            Assert.Equal(0, m_sns.Login());
            Assert.Equal(0, m_sns.SubmitMessage(null, MOBILE, "Hello", 0));
            string strMsgID = m_sns.GetMsgID();

            Assert.Equal(0, m_sns.QueryMessageStatus(null, MOBILE, strMsgID));
            // The server finds a message only when ID and recipient both agree. An unknown ID or
            // another recipient gets its no-data reply, expected as 2.
            Assert.Equal(2, m_sns.QueryMessageStatus("0912345678", MOBILE, "9999999999"));
            Assert.Equal(2, m_sns.QueryMessageStatus(null, "0911111111", strMsgID));
            Assert.Equal(-2, m_sns.QueryMessageStatus(null, MOBILE, ""));
        }

        [Fact]
        public void GetMessage_ReturnsWhatWasSentToTheAccountsNumbers()
        {
            Assert.Equal(0, m_sns.Login());
            // The sender travels in the request's message-ID field and comes back from GetMessage.
            // +886912345678 is expected back as its last eight digits, 12345678.
            Assert.Equal(0, m_sns.SubmitMessageWithRecvSubno("+886912345678", "098765431", "Hello", 0));
            Assert.Equal(0, m_sns.SubmitMessageWithAllSubno("123456789", "098765432", "中文訊息", 0));

            // The server hands out unfetched inbox messages in send order and marks each one
            // fetched, so a third get finds none.
            Assert.Equal(0, m_sns.GetMessage());
            Assert.Equal("12345678", m_sns.GetFromMsisdn());
            Assert.Equal("098765431", m_sns.GetToMsisdn());
            Assert.Equal("Hello", m_sns.GetRecvSMS());
            Assert.True(m_sns.GetIsEnglish());

            Assert.Equal(0, m_sns.GetMessage());
            Assert.Equal("123456789", m_sns.GetFromMsisdn());
            Assert.Equal("098765432", m_sns.GetToMsisdn());
            Assert.Equal("中文訊息", m_sns.GetRecvSMS());
            Assert.False(m_sns.GetIsEnglish());

            Assert.Equal(1, m_sns.GetMessage());
            Assert.Null(m_sns.GetFromMsisdn());
        }

        [Fact]
        public void EnquireLink_ReportsTheServerGone()
        {
            Assert.Equal(0, m_sns.Login());
            Assert.Equal(0, m_sns.EnquireLink());

            // A reset connection is given up like a closed one, and a new login gets through.
            m_server.Reset();
            // Reset closes each client socket with a zero linger, which sends a TCP reset, and
            // keeps the listener running.
            Assert.Equal(-1, m_sns.EnquireLink());
            Assert.False(m_sns.IsBind());
            Assert.Equal(0, m_sns.Login());

            m_server.Stop();
            // Stop closes both the connection and the listener, so the check fails as it did after
            // the reset.
            Assert.Equal(-1, m_sns.EnquireLink());
            Assert.False(m_sns.IsBind());
        }
    }
}
