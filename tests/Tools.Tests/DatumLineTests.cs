/*
 * Checks DvDatumLine, which builds a reference line from other tools' results. Here the midpoint
 * and angle of the line tool L from LineIITests drive a parallel line, offset by the fixed
 * PtyDevia. The first test also reloads the saved job, copies the tool and clears its input. The
 * second drives the FrmLnUser dialog through its controls and checks that the choices reach the
 * tool.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BelnoTor.ParticularTool;
using BelnoTor.ToolBase;
using BelnoTor.ToolHost;
using Xunit;

namespace BelnoTor.Tests
{
    public class DatumLineTests
    {
        [Fact]
        public void PointAndLineAngleGiveAParallelLineShiftedByTheDeviationThatSurvivesSaveLoadAndCopy()
        {
            string dir = JobFixture.NewFolder();
            // IsByLine and IsByTwoPnt false select the point-and-angle inputs: PtyPnt1 reads L's
            // 中点XY and PtyAngle its 角度, with PtyDevia fixed at 12.5.
            Job job = JobFixture.Load(dir, LineIITests.EdgeImage(dir, 117.3, 92.6, 20), LineIITests.LineTool(120, 90, 20)
                + "<DvDatumLine Name=\"D\"><Datum TlName=\"Acq\" RstName=\"采集图像II\" Offset=\"180\" LenRate=\"1.5\" IsByLine=\"False\" IsByTwoPnt=\"False\" />"
                + "<PtyPnt1 TlName=\"L\" RstName=\"中点XY\" Value=\"0,0\" /><PtyAngle TlName=\"L\" RstName=\"角度\" Value=\"0\" /><PtyDevia Value=\"12.5\" /></DvDatumLine><DvDatumLine Name=\"C\" />");
            job.Run();
            DvTsBase l = job["L"], d = job["D"];
            PointF2 m = (PointF2)l.ResultDataDict["中点XY"];
            LineF2 line = (LineF2)d.ResultDataDict["基准线"];
            // 角度 is in degrees and is turned by 180 before conversion to radians; a is the
            // direction the datum line must follow.
            double a = ((float)l.ResultDataDict["角度"] + 180) * Math.PI / 180;
            Assert.True(d.ToolPty.ToolState);
            // Parallel to the found line (direction a), through the midpoint shifted by 12.5 along the normal a + 90 degrees.
            Assert.InRange(Math.Sin(Math.Atan2(line.Y2 - line.Y1, line.X2 - line.X1) - a), -1e-3, 1e-3);
            // The normal is (-sin a, cos a), so X1 = m.X - 12.5 sin a and Y1 = m.Y + 12.5 cos a;
            // with a at 180 degrees that is (m.X, m.Y - 12.5).
            Assert.InRange(line.X1 - (m.X - 12.5 * Math.Sin(a)), -1e-3, 1e-3);
            Assert.InRange(line.Y1 - (m.Y + 12.5 * Math.Cos(a)), -1e-3, 1e-3);

            string saved = Path.Combine(dir, "saved.xml"), again = Path.Combine(dir, "again.xml");
            job.Save(saved);
            Job loaded = new Job(saved);
            loaded.Run();
            // The ToString forms are compared, so the reloaded job must rebuild the same line from
            // its saved settings alone.
            Assert.Equal(line.ToString(), loaded["D"].ResultDataDict["基准线"].ToString());
            loaded.Save(again);
            // LenRate is written back unchanged after a second save.
            Assert.Contains("LenRate=\"1.5\"", File.ReadAllText(again));
            // The copy takes every setting: it draws the same line.
            loaded["C"].DuplicateTool("D");
            loaded.Run();
            Assert.Equal(line.ToString(), loaded["C"].ResultDataDict["基准线"].ToString());

            // Without an input image the run fails and leaves no line behind.
            DvMkBase ld = (DvMkBase)loaded["D"];
            ld.InImage.Initialize();
            ld.Execute();
            Assert.Equal(false, ld.ResultDataDict["判定值"]);
            // The line is reset to a default LineF2 rather than keeping the previous run's result.
            Assert.Equal(new LineF2().ToString(), ld.ResultDataDict["基准线"].ToString());
        }

        [Fact]
        public void DialogOkKeepsTheEdgeAndLineChoices()
        {
            string dir = JobFixture.NewFolder();
            Job job = JobFixture.Load(dir, LineIITests.EdgeImage(dir, 117.3, 92.6, 20), "<DvDatumLine Name=\"D\"><Datum TlName=\"Acq\" RstName=\"采集图像II\" /></DvDatumLine>");
            DvDatumLine d = (DvDatumLine)job["D"];
            FrmLnUser dlg = new FrmLnUser(d);
            // The choices are made in Shown, once the controls exist and the modal loop is
            // running; clicking OK then ends ShowDialog with DialogResult.OK.
            dlg.Shown += (s, e) =>
            {
                ((RadioButton)dlg.Controls.Find("radToEdge", true)[0]).Checked = true;
                ((RadioButton)dlg.Controls.Find("rdoByLine", true)[0]).Checked = true;
                ((Button)dlg.Controls.Find("btnOK", true)[0]).PerformClick();
            };
            Assert.Equal(DialogResult.OK, dlg.ShowDialog());
            dlg.Dispose();
            Assert.True(d.IsToEdge);
            Assert.True(d.IsByLine);
        }
    }
}
