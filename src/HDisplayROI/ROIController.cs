using System;
using System.Collections.Generic;
using HalconDotNet;

namespace BelnoTor.HDisplayROI
{
    /// <summary>What an ROIController reports to its observer.</summary>
    public enum EventROI
    {
        /// <summary>The active ROI was moved or resized.</summary>
        Update,
    }

    /// <summary>
    /// The ROIs of an HDisplay: a click activates the ROI with a handle nearest to it, dragging moves that handle,
    /// and all ROIs are painted over the display's objects (the active one with its handles).
    /// </summary>
    public class ROIController
    {
        /// <summary>Farthest a click may be from a handle to pick it, in image pixels.</summary>
        private const double MaxHandleDist = 35;
        private HDisplay viewController;
        public List<ROI> ROIList = new List<ROI>();
        public int activeROIidx = -1;
        public Action<EventROI> NotifyRCObserver = delegate { };

        public void SetViewController(HDisplay view)
        {
            viewController = view;
        }

        /// <summary>Activates the ROI whose closest handle is nearest to (x, y) within reach; its index or -1.</summary>
        public int MouseDownAction(double x, double y)
        {
            activeROIidx = -1;
            double best = MaxHandleDist;
            for (int i = 0; i < ROIList.Count; i++)
            {
                double d = ROIList[i].DistToClosestHandle(x, y);
                if (d < best) { best = d; activeROIidx = i; }
            }
            if (activeROIidx != -1) { viewController.RefreshDisplay(); }
            return activeROIidx;
        }

        public void MouseMoveAction(double x, double y)
        {
            ROIList[activeROIidx].MoveByHandle(x, y);
            viewController.RefreshDisplay();
        }

        public void PaintsROI(HWindow window)
        {
            window.SetDraw("margin");
            for (int i = 0; i < ROIList.Count; i++)
            {
                window.SetColor(i == activeROIidx ? "cyan" : "green");
                window.SetLineStyle(ROIList[i].hvFlagLineStyle ?? new HTuple());
                ROIList[i].RePaints(window);
                if (i == activeROIidx) { ROIList[i].DisplayActive(window); }
            }
        }
    }
}
