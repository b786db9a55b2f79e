using System;
using System.Threading;
using HalconDotNet;
using HSCLASSLIBRARYLib;
using BelnoTor.Camera;

namespace BelnoTor.ParticularTool
{
    public partial class dvAcqHImage
    {
        /// <summary>
        /// 返回值
        /// </summary>
        public enum PropertyRst
        {
            判定值 = 0,
            采集图像II,
            相机序号,
        }

        /// <summary>Database the acquired image is registered in.</summary>
        public HSDatabase hsDbs;
        /// <summary>HALCON form of the acquired image.</summary>
        public HImage hcImage;
        /// <summary>Set by the grab callback when a frame has arrived.</summary>
        private AutoResetEvent GrabedImgEvent;
        /// <summary>The camera key the input names.</summary>
        public CameraKey InData;
        /// <summary>The next grab rebuilds the image at the frame's size; a new tool has no image at that size yet.</summary>
        private bool IsSltChanged = true;
        /// <summary>Camera mode (true) or image files (false).</summary>
        public bool IsCcdImage { get; set; }
        /// <summary>Triggers the camera by a timer every TriInterval milliseconds while set.</summary>
        public bool IsInnerTrigger
        {
            get { return vTimerTrigger != null; }
            set
            {
                TriggerTimerRelease();
                if (value) { TriggerTimerInner(); }
            }
        }
        public int TriInterval = 1000;
        /// <summary>The image file the file sequence starts from.</summary>
        public string emuFilePath;
        private string[] sFiles;
        private int iCurPose;
        private Timer vTimerTrigger;
        /// <summary>The camera is ready to grab.</summary>
        public bool IsReady { get; private set; }
    }
}
