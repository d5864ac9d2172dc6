/*
 * Declares nested types for the plot panel: a rectangle given by its four edges, the tool modes
 * the panel can be in, and the reasons an undo/redo step can be recorded.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;

using SDAInterface;

namespace SDAPlotForm.Component
{
    public partial class PlotPanel : UserControl, ILanguage
    {
        #region 내부 구조체

        /// <summary>
        /// Edges are stored as coordinates rather than position plus size, so width is right minus
        /// left: left 10, right 30 gives 20.
        /// </summary>
        private struct RECT { public int left, top, right, bottom; }

        /// <summary>
        /// 도구 모드 타입 정의
        /// </summary>
        public enum ToolType
        { 
            /// <summary>
            /// None is value 0, so an unset ToolType means no tool is active.
            /// </summary>
            None,
            Select,
            ZoomIn,
            ZoomOut,
            DataCursor,
        }

        /// <summary>
        /// 언두/리두 관리자 제공 클래스
        /// </summary>
        public partial class UndoRedoManager : IDisposable
        {
            #region 언두/리두 상태 정의

            public enum UndoRedoReason
            { 
                /// <summary>
                /// LocalZoom is value 0, so an unset UndoRedoReason reads as a zoom step.
                /// </summary>
                LocalZoom,
                DrawPanelMove,
                LegendMove,
                MoveLabelX,
                MoveLabelY,
                MoveLabelTitle,
            }

            #endregion
        }

        #endregion
    }
}
