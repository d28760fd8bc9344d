using System.Reflection;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using TunesGo.DeviceRes;
using Xunit;

namespace ZALRELIN.Tests.Part006.UI
{
    [Collection("DeviceManager")]
    public class ButtonTests
    {
        private static readonly MethodInfo KeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly MethodInfo KeyUp = typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance);

        // Return accepts the Add File dialog on its key-down, and the dialog opens the replace
        // question: the key-up that reaches the question's Replace button is no click of it.
        [Fact]
        public void EnterClicksAButtonOnceAndOnlyWhenPressedOnIt()
        {
            using (CopyFileConfirmForm question = new CopyFileConfirmForm("Replace notes.txt?", false))
            {
                question.Show();
                GButton replace = (GButton)question.Controls.Find("btnReplace", true)[0];
                int clicks = 0;
                replace.Click += delegate { clicks++; };
                KeyEventArgs enter = new KeyEventArgs(Keys.Enter);
                KeyUp.Invoke(replace, new object[] { enter });
                Assert.Equal(0, clicks);

                KeyDown.Invoke(replace, new object[] { enter });
                KeyUp.Invoke(replace, new object[] { enter });
                Assert.Equal(1, clicks);
            }
        }
    }
}
