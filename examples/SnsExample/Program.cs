// A caller's part, as a program that creates SnsComObject3 does it:
// SnsExample.exe <ip list> <port list> <account> <password> <to> <text>
using System;
using TORRERO.SNSCOMSERVER;

namespace SnsExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exactly six arguments are needed. Exit code 2 marks a usage error and 1 a refused
            // login. 0 marks any run that got past login, even if a later call failed.
            if (args.Length != 6)
            {
                Console.Error.WriteLine("usage: SnsExample.exe <ip list> <port list> <account> <password> <to> <text>");
                return 2;
            }
            string strTo = args[4];
            SnsComObject3 sns = new SnsComObject3();
            sns.InitRemoteServer(args[0], args[1], args[2], args[3]);

            int nCode = sns.Login();
            Console.WriteLine("Login: " + nCode + " " + sns.GetRespDesc());
            if (nCode != 0)
            {
                return 1;
            }

            // The sender is null and the expiry is 0 minutes. The status query below uses the ID
            // read from GetMsgID and runs even when this call returns nonzero.
            nCode = sns.SubmitMessage(null, strTo, args[5], 0);
            Console.WriteLine("SubmitMessage: " + nCode + " " + sns.GetRespDesc() + ", message ID " + sns.GetMsgID());

            nCode = sns.QueryMessageStatus(null, strTo, sns.GetMsgID());
            Console.WriteLine("QueryMessageStatus: " + nCode + " " + sns.GetRespDesc());

            nCode = sns.GetMessage();
            Console.WriteLine("GetMessage: " + nCode + " " + sns.GetRespDesc());
            // Sender, recipient and text are read only after a 0 code; the tests expect 1 when
            // nothing is waiting.
            if (nCode == 0)
            {
                Console.WriteLine("  from '" + sns.GetFromMsisdn() + "' to '" + sns.GetToMsisdn() + "': " + sns.GetRecvSMS());
            }

            nCode = sns.EnquireLink();
            Console.WriteLine("EnquireLink: " + nCode + " " + sns.GetRespDesc());

            sns.Logout();
            // IsBind is expected to print False after Logout.
            Console.WriteLine("Logout: bound " + sns.IsBind());
            return 0;
        }
    }
}
