/*
 * Drives the board and the main camera through host commands (tap, drag, pinch, pointer, wait) and
 * faked touches, then checks where units land and how the camera moves. PixelOf turns a point on
 * the board top into the pixel where the camera currently shows it, so taps and drags aim at
 * chosen cells; it must be called while the camera holds the pose the command will meet. Movement
 * checks count 0.02 s frames from Time.time and compare results with Near, which allows 0.01 per
 * axis unless told otherwise.
 */
using System;
using System.Globalization;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CameraTests
    {
        /// <summary>
        /// Opens the battle screen, waits a second, enters the plot and selects unit 1, which the
        /// battle tests show to be a Farmer.
        /// </summary>
        static GameHost Plot()
        {
            GameHost g = Game.Start();
            g.Execute("MainView onGameButton 0");
            g.Execute("wait 1");
            g.Execute("GameManager StartPlot");
            g.Execute("set GameManager CurrentUnit 1");
            return g;
        }

        static Transform Cam { get { return Camera.main.transform; } }

        // The screen pixel "x y" where the camera sees the board top (y 0.1) at world x, z.
        static string PixelOf(float wx, float wz)
        {
            // This is a pinhole projection: v is the point relative to the camera, d its depth
            // along forward, and tan the tangent of half the vertical field of view.
            Vector3 v = new Vector3(wx, 0.1f, wz) - Cam.position;
            Vector3 up = Vector3.Cross(Cam.forward, Cam.right);
            float d = Vector3.Dot(v, Cam.forward);
            float tan = (float)Math.Tan(Camera.main.fieldOfView * Math.PI / 360);
            // Horizontal offsets are scaled by height over width, because the horizontal
            // half-extent is tan times the aspect. A point straight ahead gives 640 360 on a 1280
            // × 720 screen, with y growing upward as in Unity's screen space.
            float x = Screen.width / 2f * (1 + Vector3.Dot(v, Cam.right) / d / tan * Screen.height / Screen.width);
            float y = Screen.height / 2f * (1 + Vector3.Dot(v, up) / d / tan);
            // Invariant culture keeps a dot as the decimal mark whatever the machine's locale.
            return x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture);
        }

        static void Near(float expected, float actual, float tolerance = 0.01f)
        {
            Assert.True(Math.Abs(expected - actual) <= tolerance, "expected " + expected + ", got " + actual);
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            Near(expected.x, actual.x); Near(expected.y, actual.y); Near(expected.z, actual.z);
        }

        [Fact]
        public void TapPlacesUnitOnTheCellUnderTheFingerAndTapAgainRemovesIt()
        {
            GameHost g = Plot();
            // cell (19, 21): world x -29.5 + 19.5 * 0.5, z 16 - 21.5 * 0.5
            string at = PixelOf(-19.75f, 5.25f);
            g.Execute("tap " + at);
            var units = GameManager.Instance.MapUnits;
            Assert.Equal(new[] { new Vector2(19, 21) }, units.Keys.ToArray());
            Assert.Equal(0, units[new Vector2(19, 21)].team);
            g.Execute("tap " + at);
            Assert.Empty(units);
            // World z 20 lies beyond the board's top edge: the formula above gives row (16 − 20) /
            // 0.5 − 0.5 = −8.5.
            g.Execute("tap " + PixelOf(-19.75f, 20f));   // off the board
            Assert.Empty(units);
        }

        [Fact]
        public void DragInPlotPlacesARowFromTheStartCell()
        {
            GameHost g = Plot();
            string from = PixelOf(-25.25f, 5.25f), to = PixelOf(-5.25f, 5.25f);   // cells (8, 21) .. (48, 21)
            g.Execute("drag " + from + " " + to);
            float[] xs = GameManager.Instance.MapUnits.Keys.Select(k => k.x).OrderBy(x => x).ToArray();
            // The row starts at the drag's start cell, and each unit sits at least 2 cells after
            // the one before, so the Farmers never overlap.
            Assert.True(xs.Length >= 5, "row of " + xs.Length);
            Assert.Equal(8f, xs[0]);
            Assert.All(GameManager.Instance.MapUnits.Keys, k => Assert.Equal(21f, k.y));
            for (int i = 1; i < xs.Length; i++) Assert.True(xs[i] - xs[i - 1] >= 2, "overlapping farmers");
            Near(0, Cam.eulerAngles.y);   // placing does not turn the camera
        }

        [Fact]
        public void FightDragTurnsCameraByControllersScaling()
        {
            GameHost g = Plot();
            g.Execute("tap " + PixelOf(-19.75f, 5.25f));
            g.Execute("tap " + PixelOf(19.75f, 5.25f));
            g.Execute("GameManager StartGame");
            Assert.Equal(GameState.Fight, GameManager.Instance.gameState);
            Vector3 e = Cam.eulerAngles;

            // A RotationVector of (1, 0.5) is applied in the next frame and then reset to zero.
            GameManager.Instance.RotationVector = new Vector2(1, 0.5f);
            g.Execute("wait");
            Near(e.y + 2, Cam.eulerAngles.y);     // yaw x * 2
            Near(e.x - 0.6f, Cam.eulerAngles.x);  // pitch y * 1.2, sign flipped
            Assert.Equal(Vector2.zero, GameManager.Instance.RotationVector);
            g.Execute("wait");
            Near(e.y + 2, Cam.eulerAngles.y);     // used once only

            e = Cam.eulerAngles;
            // A 100-pixel drag to the right must yaw the camera 20 to 30 degrees and keep pitch
            // within 1. A 100-pixel drag down must lower pitch by 10 to 20.
            g.Execute("drag 640 360 740 360");
            Assert.InRange(Cam.eulerAngles.y - e.y, 20f, 30f);
            Near(e.x, Cam.eulerAngles.x, 1f);
            e = Cam.eulerAngles;
            g.Execute("drag 640 360 640 460");
            Assert.InRange(e.x - Cam.eulerAngles.x, 10f, 20f);
            Assert.Equal(Vector2.zero, GameManager.Instance.RotationVector);
        }

        static Touch Finger(int id, float x, TouchPhase phase)
        {
            Touch t = new Touch();
            t.fingerId = id;
            // y stays at 360 and only x varies, so the gap between fingers is simply their
            // difference in x.
            t.position = new Vector2(x, 360);
            t.phase = phase;
            return t;
        }

        [Fact]
        public void SpreadingFingersMovesCameraDownAtTwicePinchValue()
        {
            GameHost g = Plot();
            // Fingers 200 apart start a pinch; moving them to 535 and 745 widens the gap to 210,
            // which gives the pinchValue of 10.
            Input.SetTouches(Finger(0, 540, TouchPhase.Began), Finger(1, 740, TouchPhase.Began));
            g.Execute("wait");
            Assert.True(GameManager.Instance.IsPinching);
            Input.SetTouches(Finger(0, 535, TouchPhase.Moved), Finger(1, 745, TouchPhase.Moved));
            g.Execute("wait");   // pinchValue 10: down 20 per second
            Vector3 p = Cam.position;
            float t = Time.time;
            g.Execute("wait 1");
            // This counts the whole 0.02 s frames since t. At 20 per second the camera drops 0.4
            // per frame and keeps its x and z.
            float frames = (float)Math.Round((Time.time - t) / 0.02f);
            Near(p.y - 20 * 0.02f * frames, Cam.position.y);
            Near(p.x, Cam.position.x);
            Near(p.z, Cam.position.z);
            // Lifting every finger ends the pinch, and the camera then holds still.
            Input.SetTouches();
            g.Execute("wait");
            Assert.False(GameManager.Instance.IsPinching);
            p = Cam.position;
            g.Execute("wait 1");
            Near(p, Cam.position);

            g.Execute("pinch 300 100");   // closing fingers moves up
            Assert.True(Cam.position.y > p.y + 10, "y " + Cam.position.y);
        }

        [Fact]
        public void JoystickMovesCameraLevelWithInputNormalised()
        {
            GameHost g = Plot();
            Vector3 right = Cam.right, forward = Cam.forward;
            g.Execute("pointer Canvas/BattleView/JoyStick down 150 150");
            Vector3 p = Cam.position;
            float t = Time.time;
            g.Execute("pointer Canvas/BattleView/JoyStick drag 450 550");   // knob (300, 400): input (0.6, 0.8)
            JoyStick knob = GameObject.Find("Canvas/BattleView/JoyStick").GetComponent<JoyStick>();
            Assert.Equal((300f, 400f), (knob.GetHorizontal(), knob.GetVertical()));
            g.Execute("wait 1");
            // The move runs along 0.6 right plus 0.8 forward, 0.8 × 0.02 per frame. Only its x and
            // z are compared, with y held, since forward may tilt but the move must stay level.
            float s = 0.8f * 0.02f * (float)Math.Round((Time.time - t) / 0.02f);
            Vector3 moved = (right * 0.6f + forward * 0.8f) * s;
            Near(new Vector3(p.x + moved.x, p.y, p.z + moved.z), Cam.position);   // not in a fight: level
            // Releasing the stick zeroes both axes and stops the camera.
            g.Execute("pointer Canvas/BattleView/JoyStick up 450 550");
            Assert.Equal((0f, 0f), (knob.GetHorizontal(), knob.GetVertical()));
            p = Cam.position;
            g.Execute("wait 1");
            Near(p, Cam.position);
        }

        [Fact]
        public void EachScreenPutsCameraAtItsPose()
        {
            GameHost g = Game.Start();
            Character ch = Camera.main.GetComponent<Character>();
            Near(ch.startPosition, Cam.position);
            Near(ch.startRotation, Cam.eulerAngles);
            g.Execute("MainView onGameButton 0");
            g.Execute("wait 1");
            g.Execute("GameManager StartPlot");
            Near(ch.plotPosition, Cam.position);
            Near(ch.plotRotation, Cam.eulerAngles);
            // The pinch in the plot must not carry over into the fight pose.
            g.Execute("pinch 100 200");
            g.Execute("GameManager StartGame");
            Near(ch.fightPosition, Cam.position);
            Near(ch.fightRotation, Cam.eulerAngles);
            // A rotation made during the fight is undone by StartPlot. Showing MainView then
            // brings back the start pose after a second.
            GameManager.Instance.RotationVector = new Vector2(3, 3);
            g.Execute("wait");
            g.Execute("GameManager StartPlot");
            Near(ch.plotRotation, Cam.eulerAngles);
            g.Execute("Canvas onShowView MainView");
            g.Execute("wait 1");
            Near(ch.startPosition, Cam.position);
            Near(ch.startRotation, Cam.eulerAngles);
        }
    }
}
