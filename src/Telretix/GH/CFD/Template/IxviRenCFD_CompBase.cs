using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using Telretix.Core.Extensions;
using System.Linq;
using Grasshopper.Kernel.Attributes;
using System.Reflection;

namespace Telretix.GH.CFD.Template
{
    /// <summary>
    ///  Ixviren CFD的组件基类
    /// </summary>
    public class IxvirenCFD_CompBase : GH_Component
    {

        /// <summary>
        /// Initializes a new instance of the IxvirenCFD_CompBase class with the specified name, nickname, description,
        /// and subcategory.
        /// </summary>
        /// <param name="name">The name of the component to display in the Grasshopper canvas.</param>
        /// <param name="nickname">The nickname of the component for compact display in the Grasshopper canvas.</param>
        /// <param name="description">A brief description of the component's functionality.</param>
        /// <param name="subCateGory">The subcategory under which the component will be grouped.</param>
        public IxvirenCFD_CompBase(string name, string nickname, string description, string subCateGory) : base(name, nickname, description, "IxviRenCFD", subCateGory)
        {
            // The suffix is appended after the base constructor runs, so every component shows "
            // (IxviRenCFD)" after the name and nickname it was given.
            this.Name += " (IxviRenCFD)";
            this.NickName += " (IxviRenCFD)";
        }

        /// <summary>
        /// Registers the input parameters for the Grasshopper component.
        /// </summary>
        /// <param name="pManager">An object used to add input parameters to the component.</param>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }

        /// <summary>
        /// Registers the output parameters for the Grasshopper component.
        /// </summary>
        /// <param name="pManager">An object used to add output parameters to the component.</param>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        /// <summary>
        /// Executes the main computational logic for the Grasshopper component instance.
        /// </summary>
        /// <param name="DA">An object providing access to input and output data for the component.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
        }

        /// <summary>
        /// Performs pre-solution checks and actions before the Grasshopper component instance is solved.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            // Once the current time is no longer before the fixed cutoff, all parameters are
            // removed and the base pre-solve step is skipped, so the component can no longer take
            // or produce data.
            if (!LicenseManager.IsDateBefore(DateTime.Now, new DateTime(2026, 6, 1)))
            {
                Params.Clear();
                // The message appears under the component on the canvas, which is the only visible
                // sign of why its inputs and outputs are gone.
                Message = "License is expired!";
                return;
            }
            // Reached only while the cutoff has not passed, so the normal solve sequence runs
            // unchanged until then.
            base.BeforeSolveInstance();
        }
        /// <summary>
        /// Gets the icon image associated with the current Grasshopper component, if defined by a custom attribute.
        /// </summary>
        protected override Bitmap Icon
        {
            get
            {
                // Passing true lets a subclass inherit the attribute from a base class, so one
                // attribute can serve a whole family of components.
                var attField = GetType().GetCustomAttribute<TCFDDataAttribute>(true);
                if (attField != null)
                {
                    // With no attribute the component has no icon rather than a fallback image.
                    return attField.Icon;
                }
                else return null;
            }
        }

        /// <summary>
        /// Gets the exposure level of the current Grasshopper component, as defined by a custom attribute.
        /// If no attribute is found, returns the default exposure level.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                // The attribute is looked up again on every read; nothing is cached between the
                // Icon, Exposure and ComponentGuid getters.
                var attField = GetType().GetCustomAttribute<TCFDDataAttribute>(true);
                if (attField != null)
                {
                    // The stored value is cast straight to GH_Exposure, so it must hold a value
                    // that enum defines.
                    return (GH_Exposure)attField.Exposure;
                }
                else return GH_Exposure.primary;  
            }
        }

        /// <summary>
        /// Gets the globally unique identifier (GUID) for the current Grasshopper component.
        /// </summary>
        public override Guid ComponentGuid
        {
            get
            {
                // Every component type needs its own attribute with a distinct Guid, because
                // Grasshopper identifies component types by this value.
                var attField = GetType().GetCustomAttribute<TCFDDataAttribute>(true);
                if (attField != null)
                {
                    // Without the attribute this returns the all-zero Guid, and every component
                    // type that lacks one shares that identifier.
                    return attField.Guid;
                }
                else return default(Guid);
            }
        }

    }

    /// <summary>
    /// 高速Grasshopper cfd的组件基类
    /// </summary>
    public class IxviRenCFD_CompBaseWithButton : IxvirenCFD_CompBase
    {
        /// <summary>
        /// 按钮左右两侧触发的事件
        /// </summary>
        public List<Action<object, GH_CanvasMouseEvent>> ButtonClickHandlers;
        /// <summary>
        /// 按钮左右里面的文主
        /// </summary>
        public List<string> ButtonText;

        /// <summary>
        /// Initializes a new instance of the IxviRenCFD_CompBaseWithButton class, which represents a Grasshopper
        /// component with buttons for CFD analysis in the Ixviren category.
        /// </summary>
        /// <param name="name">The display name of the component.</param>
        /// <param name="nickname">The nickname used for compact display in the Grasshopper canvas.</param>
        /// <param name="description">A description of the component's functionality.</param>
        /// <param name="subCateGory">The subcategory under which the component appears in the Grasshopper UI.</param>
        /// <param name="buttons">A list of button labels to be rendered on the component.</param>
        /// <param name="actions">A list of actions to execute when each corresponding button is clicked.</param>
        /// <param name="Coloron">A list of color palettes to use when the button is enabled; must have the same count and order as actions.</param>
        /// <param name="Coloroff">A list of color palettes to use when the button is disabled; must have the same count and order as actions.</param>
        public IxviRenCFD_CompBaseWithButton(string name, string nickname, string description, string subCateGory, List<string> buttons, List<Action<object, GH_CanvasMouseEvent>> actions, List<GH_Palette> Coloron, List<GH_Palette> Coloroff)
        : base(name, nickname, description, subCateGory)
        {
            // The four lists are indexed together by button position, so they must have the same
            // count and order; the layout and hit-testing take the count from the text list alone.
            ButtonText = buttons;
            ButtonClickHandlers = actions;
            ColorOn = Coloron;
            ColorOff = Coloroff;
        }

        /// <summary>
        /// 此属性为按钮的攻击的时候的颜色
        /// </summary>
        public List<GH_Palette> ColorOn { get; set; }

        /// <summary>
        /// 此属性为按键没有攻击的时候的颜色
        /// </summary>
        public List<GH_Palette> ColorOff { get; set; }

        /// <summary>
        /// Creates and assigns attributes for the current Grasshopper component.
        /// </summary>
        public override void CreateAttributes()
        {
            // Grasshopper calls this to build the canvas attributes, so this is where the button
            // drawing and click handling are attached to the component.
            m_attributes = new CompBaseWithButtonAttribute(this);
        }
    }

    /// <summary>
    /// 这个类是IxviRenCFD_CompBaseWithButton的组件属性类，需要在CreateAttributes函数中初始化
    /// </summary>
    public class CompBaseWithButtonAttribute : MultiButtonAttribute
    {
        /// <summary>
        /// 这个类是实例化一个组件属性类
        /// </summary>
        /// <param name="component"></param>
        public CompBaseWithButtonAttribute(IGH_Component component) : base(component)
        {

        }

        /// <summary>
        /// 从本组件中获取按钮上面的文字
        /// </summary>
        public override List<string> ButtonText => (Owner as IxviRenCFD_CompBaseWithButton).ButtonText;

        /// <summary>
        /// 从本组件中获取按钮的事件回调
        /// </summary>
        public override List<Action<object, GH_CanvasMouseEvent>> ButtonClickHandlers => (Owner as IxviRenCFD_CompBaseWithButton).ButtonClickHandlers;

        /// <summary>
        /// 获取按钮按下去的时候的颜色
        /// </summary>
        public override List<GH_Palette> ColorOn => (Owner as IxviRenCFD_CompBaseWithButton).ColorOn;

        /// <summary>
        /// 获取按钮没有按下去的时候的颜色
        /// </summary>
        public override List<GH_Palette> ColorOFF => (Owner as IxviRenCFD_CompBaseWithButton).ColorOff;
    }

    /// <summary>
    /// 按钮的自定义组件的属性类，如果需要使用，需要单独写一个类来引用此类
    /// </summary>
    public abstract class MultiButtonAttribute : GH_ComponentAttributes
    {
        /// <summary>
        /// 文字列表，索引表示对应的不同的按键
        /// </summary>
        public abstract List<string> ButtonText { get; }

        /// <summary>
        /// 按键攻击的颜色，按下去的颜色
        /// </summary>
        public abstract List<GH_Palette> ColorOn { get; }

        /// <summary>
        /// 按键没有攻击的颜色，按下去的颜色
        /// </summary>
        public abstract List<GH_Palette> ColorOFF { get; }

        /// <summary>
        /// 按键点击事件
        /// </summary>
        public abstract List<Action<object, GH_CanvasMouseEvent>> ButtonClickHandlers { get; }

        /// <summary>
        /// Subclasses supply the four lists through the abstract properties; this constructor only
        /// passes the owner to the base attributes.
        /// </summary>
        protected MultiButtonAttribute(IGH_Component component) : base(component)
        {
        }

        /// <summary>
        /// 按键的攻击 false 
        /// </summary>
        public List<bool> flags => _flags ??= ColorOn.Select(x => false).ToList();
        private List<bool> _flags;
        /// <summary>
        /// 按键的数量
        /// </summary>
        public int ButtonNumber => ButtonText.Count;

        /// <summary>
        /// 多按钮属性的布局计算
        /// </summary>
        protected override void Layout()
        {
            base.Layout();
            // Each button adds a 20-pixel row below the standard body; for example, three buttons
            // make the bounds 60 pixels taller.
            this.Bounds = new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height + 20 * ButtonNumber);
        }

        /// <summary>
        /// 多按钮属性的渲染方法
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="graphics"></param>
        /// <param name="channel"></param> 
        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            // The standard component body is drawn first so the buttons are painted on top of it.
            base.Render(canvas, graphics, channel);
            // Buttons are drawn only on the Objects channel, so they are not repeated on the wire
            // or group passes.
            if (channel == GH_CanvasChannel.Objects)
            {
                for (int i = 0; i < ButtonNumber; i++)
                {
                    // Button i is placed by counting rows up from the bottom edge; with 3 buttons,
                    // button 0 starts 60 pixels above the bottom and button 2 starts 20 pixels
                    // above it.
                    RectangleF rec = new RectangleF(this.Bounds.X, this.Bounds.Bottom - 20 * (ButtonNumber - i), this.Bounds.Width, 20);
                    // Shrinking by one pixel on each side leaves a visible gap between adjacent
                    // buttons and the component edge.
                    rec.Inflate(-1, -1);
                    //渲染主体部分
                    using (GH_Capsule bt = GH_Capsule.CreateCapsule(rec, flags[i] ? ColorOFF[i] : ColorOn[i]))
                        bt.Render(graphics, Selected, Owner.Locked, Owner.Hidden);
                    //渲染名字
                    using var font = new Font(GH_FontServer.ConsoleSmall, FontStyle.Bold);
                    using var format = new StringFormat
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center
                    };
                    graphics.DrawString(ButtonText[i], font, Brushes.White, rec, format);
                }

            }
        }

        /// <summary>
        /// 多按钮属性的鼠标点击响应方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            for (int i = 0; i < ButtonNumber; i++)
            {
                // This must use the same rectangle formula as Render so a click lands on the
                // button that is drawn there.
                RectangleF rec = new RectangleF(this.Bounds.X, this.Bounds.Bottom - 20 * (ButtonNumber - i), this.Bounds.Width, 20);
                // Only left clicks inside a button are handled; any other click falls through to
                // the default behaviour.
                if (e.Button == System.Windows.Forms.MouseButtons.Left && rec.Contains(e.CanvasLocation))
                {
                    // The handler gets the canvas and the mouse event, and any exception it throws
                    // is not caught here.
                    ButtonClickHandlers[i].Invoke(sender, e);
                    flags[i] = !flags[i];
                    // Returning Handled stops Grasshopper from also treating the click as a
                    // selection or drag on the component.
                    return GH_ObjectResponse.Handled;
                }
            }
            return GH_ObjectResponse.Ignore;
        }
    }

}
