/*
 * Declares an empty class named Brichiperr that has no members.
 */
namespace MailChatControl {
    class Brichiperr {
    }
}
