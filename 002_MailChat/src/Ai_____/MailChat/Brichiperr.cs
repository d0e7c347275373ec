namespace MailChatControl {
    class Brichiperr {
    }
}
