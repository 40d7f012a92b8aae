/*
 * Tests that drive the tuning knob plugin inside a running host control by simulating mouse input.
 * Each test gets a started control from HostTests, hosts the plugin's Gui on a tracked form with
 * Show, and finds child controls by name. Private mouse handlers and fields are reached by
 * reflection, and the Grab closure turns the knob in 3-degree drag steps. The tests check
 * frequency steps, resolution switching from the list and from double-clicks, the resolution kept
 * in settings, and the floating remote dial.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SDRSharp.Host;
using SDRSharp.Radio;
using SDRSharp.TuningKnob;
using Xunit;

namespace SDRSharp.Tests
{
    /// <summary>
    /// 011 Tuning Knob joined to the host's control: the knob dragged with the mouse, its
    /// resolution chosen, and the floating remote dial.
    /// </summary>
    public class TuningKnobTests : IDisposable
    {
        /// <summary>
        /// Every form opened by Show goes here so that Dispose can release it after the test, even
        /// when an assertion fails part-way.
        /// </summary>
        private readonly List<Form> _forms = new List<Form>();

        /// <summary>
        /// xUnit builds a new instance for each test, so these resets run before every test.
        /// Without them, the resolution saved by one test, such as CUSTOM with 2500 Hz, would carry
        /// into the next.
        /// </summary>
        public TuningKnobTests()
        {
            Utils.SaveSetting("MainKnobResolution", 0);
            Utils.SaveSetting("MainKnobCustomResolution", 0);
            Utils.SaveSetting("MiniKnobResolution", 0);
            Utils.SaveSetting("MiniKnobCustomResolution", 0);
        }

        public void Dispose()
        {
            foreach (var form in _forms)
            {
                form.Dispose();
            }
        }

        /// <summary>
        /// The plugin is initialized with the control before its Gui is placed on the form, so the
        /// panel is already joined to the host when it first shows.
        /// </summary>
        private UserControl Show(SharpControl control)
        {
            var plugin = new TunerKnobPlugin();
            plugin.Initialize(control);
            var form = new Form { Width = 300, Height = 400 };
            _forms.Add(form);
            form.Controls.Add(plugin.Gui);
            form.Show();
            // Pumps the queued window messages so the form and its child controls exist and are
            // laid out before the test reads them.
            Application.DoEvents();
            return plugin.Gui;
        }

        /// <summary>
        /// Searches nested controls too. Single throws if the name matches no control or several,
        /// so a renamed or duplicated control fails the test.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The handlers are protected members of Control. Invoking them by reflection dispatches
        /// virtually to KnobControl's overrides, and the wheel delta is always 0.
        /// </summary>
        private static void Mouse(KnobControl knob, string handler, MouseButtons button, Point point, int clicks = 1)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(knob, new object[] { new MouseEventArgs(button, clicks, point.X, point.Y, 0) });
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a renamed private field shows up here as a
        /// NullReferenceException.
        /// </summary>
        private static T Field<T>(KnobControl knob, string name)
        {
            return (T)typeof(KnobControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(knob);
        }

        /// <summary>
        /// Grabs the knob's pointer and drags it round its centre, 3 degrees a move (clockwise on
        /// the screen when the count is positive), as a user's mouse would.
        /// </summary>
        private static Action<int> Grab(KnobControl knob)
        {
            // The drag starts at the pointer rectangle's centre. Radius and angle are its polar
            // coordinates about KnobCenter, and with screen y growing downward a rising angle
            // turns clockwise.
            var pointer = Field<Rectangle>(knob, "PointerRectangle");
            var center = Field<Point>(knob, "KnobCenter");
            var start = new Point(pointer.X + pointer.Width / 2, pointer.Y + pointer.Height / 2);
            var radius = Math.Sqrt(Math.Pow(start.X - center.X, 2) + Math.Pow(start.Y - center.Y, 2));
            var angle = Math.Atan2(start.Y - center.Y, start.X - center.X);
            // The left button goes down once and is never released, so every later move is a drag.
            // The angle is captured by the closure and carries over between calls.
            Mouse(knob, "OnMouseDown", MouseButtons.Left, start);
            return moves =>
            {
                // For example, with the pointer at (150,100) and centre (150,150), radius is 50
                // and angle is -90°. One positive move gives -87° and the point (153,100).
                for (var i = 0; i < Math.Abs(moves); i++)
                {
                    angle += Math.Sign(moves) * 3 * Math.PI / 180;
                    Mouse(knob, "OnMouseMove", MouseButtons.Left, new Point((int)Math.Round(center.X + radius * Math.Cos(angle)), (int)Math.Round(center.Y + radius * Math.Sin(angle))));
                }
            };
        }

        [Fact]
        public void TenMovesOfTheKnobAtKHzMoveTheFrequencyByOneKHz()
        {
            var control = HostTests.StartedControl(out _);
            var panel = Show(control);
            // The index is cast from the enum, so the test relies on the list items being in
            // ResolutionType order.
            Find<ComboBox>(panel, "ComboBox1").SelectedIndex = (int)ResolutionType.kHz;
            var knob = Find<KnobControl>(panel, "KnobControl1");

            var turn = Grab(knob);
            // Every tenth event moves the frequency; the count starts wherever the knob left it.
            for (var i = 0; i < 10 && control.Frequency == 100000000; i++)
            {
                turn(1);
            }
            // The loop stopped at the first step, which at kHz is 1000 Hz up from 100000000.
            Assert.Equal(100001000, control.Frequency);
            // Nine moves fall one short of the next tenth event, so the frequency holds. The tenth
            // move then adds another 1000 Hz.
            turn(9);
            Assert.Equal(100001000, control.Frequency);
            turn(1);
            Assert.Equal(100002000, control.Frequency);
            // Ten moves the other way step down by the same 1000 Hz.
            turn(-10);
            Assert.Equal(100001000, control.Frequency);

            // Clicks that do not turn the knob do not tune.
            for (var i = 0; i < 10; i++)
            {
                Mouse(knob, "OnMouseUp", MouseButtons.Left, new Point(5, 5));
            }
            Assert.Equal(100001000, control.Frequency);
        }

        [Fact]
        public void TheResolutionFollowsTheListAndDoubleClicksAndIsKept()
        {
            var control = HostTests.StartedControl(out _);
            // The form is kept so it can be disposed later, closing the panel before a new one is
            // built.
            var form = Show(control).FindForm();
            var panel = form.Controls[0];
            var list = Find<ComboBox>(panel, "ComboBox1");
            var knob = Find<KnobControl>(panel, "KnobControl1");

            list.SelectedIndex = (int)ResolutionType.MHz;
            Assert.Equal(ResolutionType.MHz, knob.Resolution);
            // A left double-click raises the resolution one step, and the list follows the knob.
            // Right double-clicks step it down: two from GHz reach kHz, and two more reach CUSTOM.
            Mouse(knob, "OnMouseDoubleClick", MouseButtons.Left, new Point(5, 5), 2);
            Assert.Equal(ResolutionType.GHz, knob.Resolution);
            Assert.Equal("GHz", list.Text);
            Mouse(knob, "OnMouseDoubleClick", MouseButtons.Right, new Point(5, 5), 2);
            Mouse(knob, "OnMouseDoubleClick", MouseButtons.Right, new Point(5, 5), 2);
            Assert.Equal("kHz", list.Text);
            Mouse(knob, "OnMouseDoubleClick", MouseButtons.Right, new Point(5, 5), 2);
            Mouse(knob, "OnMouseDoubleClick", MouseButtons.Right, new Point(5, 5), 2);
            Assert.Equal("CUSTOM", list.Text);

            // CUSTOM steps by the number of hertz typed beside it.
            Find<NumericUpDown>(panel, "NumericUpDown1").Value = 2500;
            // Ten moves make one step of the typed 2500 Hz: 100000000 + 2500 = 100002500.
            Grab(knob)(10);
            Assert.Equal(100002500, control.Frequency);

            form.Dispose();
            // A new plugin on a new control reads CUSTOM and 2500 back, so both were kept in the
            // settings that this test did not reset.
            var again = Show(HostTests.StartedControl(out _));
            Assert.Equal("CUSTOM", Find<ComboBox>(again, "ComboBox1").Text);
            Assert.Equal(2500, Find<NumericUpDown>(again, "NumericUpDown1").Value);
        }

        [Fact]
        public void TheRemoteDialTunesAndClosingItUnticksShowRemote()
        {
            var control = HostTests.StartedControl(out _);
            var panel = Show(control);
            var show = Find<CheckBox>(panel, "CheckBox1");

            show.Checked = true;
            // Ticking the box opens the remote dial; pumping messages lets it become visible
            // before it is looked up.
            Application.DoEvents();
            var remote = Application.OpenForms.OfType<RemoteDial>().Single(f => f.Visible);
            Assert.True(remote.TopMost);
            var knob = Find<KnobControl>(remote, "KnobControl1");
            // One left double-click puts the remote knob at kHz, as its label shows.
            Mouse(knob, "OnMouseDoubleClick", MouseButtons.Left, new Point(5, 5), 2);
            Assert.Equal("Tune (kHz)", Find<Label>(remote, "Label1").Text);
            // Ten counter-clockwise moves at kHz tune down one step: 100000000 - 1000 = 99999000.
            Grab(knob)(-10);
            Assert.Equal(99999000, control.Frequency);

            // Closing the dial must untick the box in the panel and store the dial's resolution
            // under MiniKnobResolution.
            remote.Close();
            Application.DoEvents();
            Assert.False(show.Checked);
            Assert.Equal((int)ResolutionType.kHz, Utils.GetIntSetting("MiniKnobResolution", 0));
        }
    }
}
