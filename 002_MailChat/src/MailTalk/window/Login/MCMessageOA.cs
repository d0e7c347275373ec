// Stand-in for MCMessageOA, whose real class is in src/MCMessage.cs ([Messaging], not built yet): LoginOA only holds
// the OA message that asked for a login and hands it to LoginOAInstance. Delete this file when src/MCMessage.cs is built.
namespace MailChatControl
{
    public class MCMessageOA
    {
    }
}
