/*
 * A Button subclass that adds three styled properties, an icon geometry and a tooltip header and
 * text, that styles, templates and bindings can set or read.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace CalneMex.Controls
{
    public class ToolbarButton : Button
    {
        /// <summary>
        /// Registered with no default, so Icon is null until a style, binding or setter supplies a
        /// geometry.
        /// </summary>
        public static readonly StyledProperty<StreamGeometry> IconProperty =
            AvaloniaProperty.Register<ToolbarButton, StreamGeometry>(nameof(Icon));
        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue, so values set by styles show through
        /// it.
        /// </summary>
        public StreamGeometry Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Both tooltip strings also default to null when unset.
        /// </summary>
        public static readonly StyledProperty<string> ToolTipHeaderProperty =
            AvaloniaProperty.Register<ToolbarButton, string>(nameof(ToolTipHeader));

        public string ToolTipHeader
        {
            get { return GetValue(ToolTipHeaderProperty); }
            set { SetValue(ToolTipHeaderProperty, value); }
        }

        public static readonly StyledProperty<string> ToolTipTextProperty =
            AvaloniaProperty.Register<ToolbarButton, string>(nameof(ToolTipText));

        public string ToolTipText
        {
            get { return GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }
    }
}
