/*
 * Drives a running Grasshopper session to check how the plug-in loads. When it reports itself
 * expired, no menu item, toolbar item or canvas pixel may change. When the services are wired
 * directly, its menu items, toolbar button and overlay must join the editor. Added takes menu and
 * toolbar counts before and after loading, and Gh.Paint bitmaps show whether the overlay draws.
 * Both tests are in the "Grasshopper" collection, so xUnit never runs them in parallel with each
 * other.
 */
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Microsoft.Extensions.DependencyInjection;
using Rhino;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.EtoCore.Custom;
using SELNEVO.DiffUI.EtoCore.Views;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction;
using Xunit;

namespace BranchHopper.Tests
{
    [Collection("Grasshopper")]
    public class PlugInTests
    {
        private static readonly string[] Menus = { "File", "Edit", "View", "Display", "Solution", "Help" };

        /// <summary>What the plug-in could have added: the items of each opened menu and of the canvas toolbar.</summary>
        private static int[] Added()
        {
            // Each menu is shown and hidden before it is counted, so items filled in on opening
            // are included; the result holds the six counts in Menus order, followed by the canvas
            // toolbar count.
            var counts = Menus.Select(m =>
            {
                GrasshopperUITests.Menu(m).ShowDropDown();
                GrasshopperUITests.Menu(m).HideDropDown();
                return GrasshopperUITests.Menu(m).DropDownItems.Count;
            });
            return counts.Append(Instances.DocumentEditor.Controls[0].Controls.OfType<ToolStrip>().Single().Items.Count).ToArray();
        }

        /// <summary>
        /// Last picks the final button with that name if there is more than one.
        /// </summary>
        private static ToolStripButton Toggle() =>
            Instances.DocumentEditor.Controls[0].Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>().Last(b => b.Name == "toggleUIOverlay");

        /// <summary>
        /// Its LoadPlugIn always throws, so the first test can check that a failing plug-in is
        /// reported on the console while Grasshopper still starts.
        /// </summary>
        private class FailingPlugIn : GrasshopperPlugIn
        {
            public override void LoadPlugIn() => throw new InvalidOperationException("no services");
        }

        [Fact]
        public void LoadingTodayReportsTheExpiryAndAddsNothing() => Gh.Run(() =>
        {
            var doc = Gh.Open(out _);
            Gh.Edit(doc, DiffTests.Edited());
            // Menu counts and a canvas bitmap taken after an edit form the baseline that nothing
            // may change.
            var before = (Added(), Gh.Paint());
            var output = new StringWriter();
            var console = Console.Out;
            // Console output is captured so the load messages can be checked; the finally restores
            // the old writer even if an assertion fails.
            Console.SetOut(output);
            try
            {
                Assert.Equal(GH_LoadingInstruction.Proceed, new BranchHopperAssemblyPriority().PriorityLoad());
                _ = new FailingPlugIn();
                Assert.True(RhinoApp.RunScript("_Grasshopper", false));
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("Branch Hopper has expired and is not loaded.", output.ToString());
            Assert.Contains("FailingPlugIn failed to load: no services", output.ToString());
            Gh.Edit(doc, DiffTests.Edited());
            var waited = System.Diagnostics.Stopwatch.StartNew();
            // Waiting over one second after a further edit gives any late overlay drawing time to
            // appear before the second bitmap is taken.
            Gh.Until(() => waited.ElapsedMilliseconds > 1000);
            var after = Gh.Paint();
            Assert.Equal(before.Item1, Added());
            // Index i walks a 400 by 250 region row by row, with x = i % 400 and y = i / 400, so i
            // = 401 checks pixel (1, 1); no pixel may differ.
            Assert.Equal(0, Enumerable.Range(0, 400 * 250).Count(i => before.Item2.GetPixel(i % 400, i / 400) != after.GetPixel(i % 400, i / 400)));
        });

        [Fact]
        public void BehindTheChecksTheWiringJoinsEveryPartIntoGrasshopper() => Gh.Run(() =>
        {
            var doc = Gh.Open(out _);
            var menus = Added();
            var services = BranchHopperPlugIn.LoadBehindChecks();
            var overlay = services.GetRequiredService<UIOverlaySettingsViewModel>();
            try
            {
                // The expected additions line up with Menus and then the toolbar: none in File or
                // Solution, and one each in Edit, View, Display, Help and the toolbar.
                Assert.Equal(menus.Zip(new[] { 0, 1, 1, 1, 0, 1, 1 }, (count, added) => count + added), Added());
                GrasshopperUITests.Click("View", "Branch Hopper");
                Assert.True(GrasshopperUITests.Item("View", "Branch Hopper").Checked);
                UIOverlaySettingsDialog dialog = null;
                ViewTests.AsUser<UIOverlaySettingsDialog>(d => dialog = d, () => GrasshopperUITests.Click("Display", "Branch Hopper Overlay"));
                // The dialog edits the same view model the container hands out, so its settings
                // are the ones the overlay reads.
                Assert.Same(overlay, dialog.DataContext);

                overlay.ShowAll = true;
                Gh.Edit(doc, DiffTests.Edited());
                var sidebar = services.GetRequiredService<GhSidebarEtoViewModel>();
                // The test waits until the edit appears as 8 diff events in the sidebar; while
                // ShowAll is on, the fixed canvas point must then differ from the background.
                Assert.True(Gh.Until(() => sidebar.DiffTree.ViewModel.DiffEvents.Count == 8));
                Assert.NotEqual(GrasshopperUITests.Background.ToArgb(), Gh.Paint().GetPixel(330, 170).ToArgb());
                Toggle().PerformClick();
                Assert.False(overlay.ShowAll);
                // The toolbar toggle turns ShowAll off, and the same point returns to the
                // background colour.
                Assert.Equal(GrasshopperUITests.Background.ToArgb(), Gh.Paint().GetPixel(330, 170).ToArgb());
            }
            finally
            {
                // Resetting ShowAll and clicking the View item again puts the editor back as it
                // was before the test.
                overlay.ShowAll = false;
                GrasshopperUITests.Click("View", "Branch Hopper");
            }
        });
    }
}
