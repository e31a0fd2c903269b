/*
 * Defines the argument objects that image-display and input events carry from the code that raises
 * them to their handlers. They cover coordinates, display geometry, file and page, scrolling,
 * mouse buttons, annotations and touch. Each class derives from EventArgs and only stores what its
 * constructor receives, with no checks or conversions. Most expose public fields that any handler
 * can overwrite after the event is raised. GestureEventArgs and TouchEventArgs instead keep
 * private fields behind getter-only properties, so their values are fixed once built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// 坐标事件参数
    /// </summary>
    public class PointEventArgs : EventArgs
    {
        /// <summary>
        /// Because these fields are public and writable, a handler may change X or Y, and any later
        /// handler holding the same instance will see the new value.
        /// </summary>
        public int X;
        public int Y;

        public PointEventArgs(int X, int Y)
        {
            // The parameters share the field names, so this. is required here. Without it, each
            // assignment would set the parameter to itself and both fields would stay 0.
            this.X = X;
            this.Y = Y;
        }
    }

    /// <summary>
    /// 显示事件参数
    /// </summary>
    public class DispEventArgs : EventArgs
    {
        /// <summary>
        /// Holds one display state: the screen origin, the image range shown and the per-axis
        /// scale. All values are stored as given, with no check that Left is below Right or that a
        /// scale is non-zero.
        /// </summary>
        public int OriginX; //屏幕原点坐标
        public int OriginY; //屏幕原点坐标
        public int Left;//图像开始坐标(下边)
        public int Top; //图像开始坐标(下边)
        public int Right;//图像结束坐标(上边)
        public int Bottom;//图像结束坐标(上边)
        /// <summary>
        /// Width and height each have their own double scale, so the horizontal and vertical zoom
        /// can differ.
        /// </summary>
        public double ScaleWidth; //水平比例
        public double ScaleHeight; //垂直比例

        public DispEventArgs(int originX, int originY, int left, int top, int right, int bottom, double scaleWidth, double scaleHeight)
        {
            this.OriginX = originX;
            this.OriginY = originY;
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
            this.ScaleWidth = scaleWidth;
            this.ScaleHeight = scaleHeight;
        }
    }

    /// <summary>
    /// 文件事件参数
    /// </summary>
    public class FileEventArgs : EventArgs
    {
        public string FileName;//文件名

        public FileEventArgs(string FileName)
        {
            // The name is stored as passed, even if it is null or empty, and no file is opened or
            // checked here.
            this.FileName = FileName;
        }
    }

    /// <summary>
    /// 文件页码事件参数
    /// </summary>
    public class FilePageEventArgs : EventArgs
    {
        public string FileName;//文件名
        public int Page;//页号

        public FilePageEventArgs(string FileName, int Page)
        {
            this.FileName = FileName;
            // The page number is stored as given. Whether pages count from 0 or 1 is left to the
            // code that raises and handles the event.
            this.Page = Page;
        }
    }

    /// <summary>
    /// 图像滚动事件参数
    /// </summary>
    public class ScrollDispEventArgs : EventArgs
    {
        public int ScrollCode;//滚动方式 iSB_THUMBPOSITION 和 iSB_THUMBTRACK表示接受滚动条上的位置,其他表示接受滚动条所在另侧的按钮位置
        public int Pos;//位置
        public WheelDirection Direction;//滚动方向

        public ScrollDispEventArgs(int ScrollCode, int Pos, WheelDirection Direction)
        {
            this.ScrollCode = ScrollCode;
            // Pos is kept without any range check, and its meaning depends on ScrollCode as
            // described on that field.
            this.Pos = Pos;
            this.Direction = Direction;
        }
    }

    /// <summary>
    /// 按钮事件参数
    /// </summary>
    public class MouseButtonEventArgs : EventArgs
    {
        public int Button;//所按下或抬起的鼠标键
        /// <summary>
        /// Shift is a plain int, so nothing in this class holds it to the 0 or 1 the comment
        /// describes.
        /// </summary>
        public int Shift;//Ctrl按下标记 1:表示按下,0:表示抬起
        public int X;//鼠标位置x
        public int Y;//鼠标位置y

        public MouseButtonEventArgs(int Button, int Shift, int X, int Y)
        {
            this.Button = Button;
            this.Shift = Shift;
            this.X = X;
            this.Y = Y;
        }
    }

    /// <summary>
    /// 滚动事件参数
    /// </summary>
    public class MouseWheelEventArgs : EventArgs
    {
        public int Shift;//按键
        public WheelDirection Direction;//滚动方向

        public MouseWheelEventArgs(int Shift, WheelDirection Direction)
        {
            this.Shift = Shift;
            this.Direction = Direction;
        }
    }

    /// <summary>
    /// 鼠标选择事件参数
    /// </summary>
    public class MouseSelectEventArgs : EventArgs
    {
        public int Index;//选中的索引行
        public int X;//鼠标位置x
        public int Y;//鼠标位置y

        public MouseSelectEventArgs(int Index, int X, int Y)
        {
            this.Index = Index;
            this.X = X;
            this.Y = Y;
        }
    }

    /// <summary>
    /// 鼠标按下、抬起事件参数
    /// </summary>
    public class MouseUpDownEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the same button, Shift and position values as MouseButtonEventArgs together with
        /// all the display geometry of DispEventArgs. A handler can therefore relate X and Y to the
        /// shown image from this event alone.
        /// </summary>
        public int Button;//所按下或抬起的鼠标键
        public int Shift;//Ctrl按下标记 1:表示按下,0:表示抬起
        public int OriginX; //屏幕原点坐标
        public int OriginY; //屏幕原点坐标
        public int Left;//图像开始坐标(下边)
        public int Top; //图像开始坐标(下边)
        public int Right;//图像结束坐标(上边)
        public int Bottom;//图像结束坐标(上边)
        public double ScaleWidth; //水平比例
        public double ScaleHeight; //垂直比例
        public int X;//鼠标位置x
        public int Y;//鼠标位置y

        public MouseUpDownEventArgs(int Button, int Shift, int OriginX, int OriginY, int Left, int Top, int Right, int Bottom,
            double ScaleWidth, double ScaleHeight, int X, int Y)
        {
            // The twelve parameters are positional and most are int. Swapping two of them at a
            // call site, such as Left and Top, still compiles but stores the wrong values.
            this.Button = Button;
            this.Shift = Shift;
            this.OriginX = OriginX;
            this.OriginY = OriginY;
            this.Left = Left;
            this.Top = Top;
            this.Right = Right;
            this.Bottom = Bottom;
            this.ScaleWidth = ScaleWidth;
            this.ScaleHeight = ScaleHeight;
            this.X = X;
            this.Y = Y;
        }
    }

    /// <summary>
    /// 标注重绘事件
    /// </summary>
    public class AnnotationDrawEventArgs : EventArgs
    {
        public int Index;
        public Point[] DrawPoints;

        public AnnotationDrawEventArgs(int index, Point[] drawPoints)
        {
            this.Index = index;
            // The array reference is stored, not copied. The raiser and every handler share one
            // array, so a change to an element by any of them is seen by all.
            this.DrawPoints = drawPoints;
        }
    }

    /// <summary>
    /// 触摸屏事件参数
    /// </summary>
    public class GestureEventArgs : EventArgs
    {
        /// <summary>
        /// Point is a struct, so Location hands out a copy and a handler cannot alter the stored
        /// location.
        /// </summary>
        private Point _location;
        public Point Location
        {
            get
            {
                return _location;
            }
        }
        public GestureEventArgs(Point location)
        {
            _location = location;
        }
    }

    /// <summary>
    /// 触摸屏事件参数
    /// </summary>
    public class TouchEventArgs : EventArgs
    {
        /// <summary>
        /// These fields are set only in the constructor and read only through getters, so the touch
        /// data cannot change after the event is built.
        /// </summary>
        private int _id;
        private int _mask;
        private int _time;
        private Point _location;
        private Point _contactLocation;

        /// <summary>
        /// 位置
        /// </summary>
        public Point Location
        {
            get
            {
                return _location;
            }
        }

        /// <summary>
        /// 触摸接触位置
        /// </summary>
        public Point ContactLocation
        {
            get
            {
                return _contactLocation;
            }
        }

        /// <summary>
        /// 触摸点ID，如果运行手势时应该保持不变
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// 用于指定哪些项被设置的位的掩码
        /// </summary>
        public int Mask
        {
            get
            {
                return _mask;
            }
        }

        /// <summary>
        /// 事件的时间(以秒为单位)
        /// </summary>
        public int Time
        {
            get
            {
                return _time;
            }
        }

        /// <summary>
        /// 触摸屏事件参数
        /// </summary>
        /// <param name="location">当前触摸在工作区中的位置</param>
        /// <param name="id">触摸点ID，如果运行手势时应该保持不变</param>
        /// <param name="mask">用于指定哪些项被设置的位的掩码</param>
        /// <param name="time">事件的时间(以秒为单位)</param>
        /// <param name="contactLocation">触摸接触位置</param>
        public TouchEventArgs(Point location, int id, int mask, int time, Point contactLocation)
        {
            // The argument order is location, id, mask, time, contactLocation. Both points share
            // one type, so passing them the other way round compiles and silently swaps Location
            // and ContactLocation.
            _location = location;
            _id = id;
            _mask = mask;
            _time = time;
            _contactLocation = contactLocation;
        }
    }
}
