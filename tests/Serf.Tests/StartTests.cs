/*
 * Checks how Serf answers commands, using the one SerfHost shared by the "Serf" collection to send
 * GETs and form POSTs and match text in the returned pages. That host keeps one cookie container,
 * so the logged-on user carries over from test to test, and most tests log on or log out first to
 * fix who they run as.
 */
using Xunit;

namespace Serf.Tests
{
    /// <summary>The build, the start and the controller: requests as the web host sends them.</summary>
    [Collection("Serf")]
    public class StartTests
    {
        readonly SerfHost serf;
        public StartTests(SerfHost serf) { this.serf = serf; }

        [Fact]
        public void ChatCommandShowsTheChatScreenOfItsChannel()
        {
            serf.LogOn("SerfAdmin", "Serf");
            var page = serf.Get("ChatLobby");
            Assert.Contains("Lobby Chatroom", page);
            Assert.Contains("value=\"#Lobby\"", page);
        }

        [Fact]
        public void EmptyCommandShowsTheLogonFormOfANewDatabase()
        {
            serf.Get("LogOut");
            // An empty command requests "Default.aspx?"; after LogOut it must show the logon form,
            // and the user row of type 1 must be SerfAdmin.
            var page = serf.Get("");
            Assert.Contains("<input type=\"password\" name=\"Password\"", page);
            Assert.Equal("SerfAdmin", serf.Scalar("select SerfName from Users where UserType = 1"));
        }

        [Fact]
        public void UnknownCommandGetsTheFeedbackPage()
        {
            var page = serf.Get("Nonsense");
            Assert.Contains("Command Not Recognized", page);
            Assert.Contains("Nonsense", page);
        }

        [Fact]
        public void UserBelowTheCommandsTypeIsDenied()
        {
            serf.LogOn("SerfAdmin", "Serf");
            serf.Post("createStudent", "FirstName", "Stu", "LastName", "Start", "SerfName", "startstu", "Password", "pw", "Token", "");
            serf.LogOn("startstu", "pw");
            Assert.Contains("Access Denied", serf.Get("CreateCourse"));
        }

        [Fact]
        public void HandlerThatThrowsGetsTheErrorPageAndTheConsoleMessage()
        {
            serf.LogOn("SerfAdmin", "Serf");
            // The handler's failure must reach both the error page and the console, whose line
            // names the failed command.
            Assert.Contains("An error occurred while Serf was processing the command", serf.Get("GradeEvent.zz"));
            Assert.Contains("(GradeEvent.zz) failed", serf.Get("Console"));
        }

        [Fact]
        public void ExamplePagePlacesTheWebControls()
        {
            serf.Get("LogOut");
            var page = serf.GetPage("Example.aspx");
            Assert.Contains("<head><title>", page);
            Assert.Contains("name=\"Password\"", page);
        }

        [Fact]
        public void ExamplePageShowsTheLoggedOnUsersLocalDrive()
        {
            serf.LogOn("SerfAdmin", "Serf");
            // Ticks modulo 1000000 keeps the last six digits, e.g. 638400000123456 gives
            // "i19cd123456", so the student's name changes from run to run.
            var name = "i19cd" + System.DateTime.Now.Ticks % 1000000;
            serf.Post("createStudent", "FirstName", "Cee", "LastName", "Dee", "SerfName", name, "Password", "pw19", "Token", "");
            serf.Get("LogOut");
            serf.LogOn(name, "pw19");
            // cdInfo stores drive G for the logged-on student, and Example.aspx then shows it.
            Assert.Contains("Your CD-ROM setup has been changed.", serf.Post("cdInfo", "CDdrive", "G", "CDname", ""));
            Assert.Contains("<p>Your local drive: G</p>", serf.GetPage("Example.aspx"));
        }
    }
}
