/*
 * Draws a round WPF gauge from code. OnApplyTemplate looks up the named grids and canvases in the
 * control template, clamps CurrentValue into internalCurrentValue, and fills the grids with range
 * bands, scale ticks and labels, a pointer shadow, the needle with its cap, and a value readout.
 * Each dependency property change goes through a static callback: CurrentValue reruns only the
 * needle and readout, MinValue and MaxValue rerun both paths, and every other property reruns the
 * full redraw. The change handlers skip drawing while the control is uninitialized or hidden, and
 * IsVisibleChanged catches up later. Values map to angles through GetAngleByValue, and angles map
 * to points around the centre (GaugeRadius, GaugeRadius - GaugeOffset) through
 * GetCircumferencePoint.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CircularGaugeControl
{
    /// <summary>
    /// Names the template elements that OnApplyTemplate looks up with GetTemplateChild. The drawing
    /// code fills scaleGrid, rangeGrid, pointerGrid and valueGrid with generated shapes, transforms
    /// Screw, and shows or hides SmallFrame and LargeFrame, so a template has to supply these names
    /// with these types or the lookups yield null.
    /// </summary>
    [TemplatePart(Name = "scaleGrid", Type = typeof(Grid))]
    [TemplatePart(Name = "rangeGrid", Type = typeof(Grid))]
    [TemplatePart(Name = "Screw", Type = typeof(Grid))]
    [TemplatePart(Name = "SmallFrame", Type = typeof(Canvas))]
    [TemplatePart(Name = "LargeFrame", Type = typeof(Canvas))]
    [TemplatePart(Name = "GlasReflection", Type = typeof(Canvas))]
    [TemplatePart(Name = "valueGrid", Type = typeof(Grid))]
    [TemplatePart(Name = "LayoutRoot", Type = typeof(Grid))]
    [TemplatePart(Name = "pointerGrid", Type = typeof(Grid))]
    public class CircularGaugeControl : Control
    {
        // Private Members
        private Grid rootGrid;
        /// <summary>
        /// Panels from the template, set in OnApplyTemplate and rebuilt by the Draw methods.
        /// pointerGrid holds the shadow, the cap and the needle in that child order. rangeGrid
        /// holds both the range bands and the scale background sector, because DrawSegment always
        /// adds its path to rangeGrid.
        /// </summary>
        private Grid pointerGrid;
        private Grid scaleGrid;
        private Grid rangeGrid;
        private Grid Screw;
        private Grid valueGrid;
        private Canvas SmallFrame;
        private Canvas LargeFrame;
        private Canvas GlasReflection;
        /// <summary>
        /// The last path built by DrawSegment. Each call overwrites it after adding the path to
        /// rangeGrid, so it refers to whichever segment was drawn most recently.
        /// </summary>
        private Path rangeIndicator;
        /// <summary>
        /// CurrentValue clamped into [MinValue, MaxValue]. The needle, its shadow and the numeric
        /// readout all read this instead of CurrentValue, so an out-of-range value pins the needle
        /// at a scale end; e.g. MinValue 0, MaxValue 100 and CurrentValue 130 store 100.
        /// </summary>
        private double internalCurrentValue;

        // Dependency Properties
        public static readonly DependencyProperty CurrentValueProperty = DependencyProperty.Register("CurrentValue",typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnCurrentValuePropertyChanged));
        /// <summary>
        /// Every property registered with OnBackgroundPropertyChanged, this one included, triggers
        /// the full redraw of ranges, scale, pointer and readout. Only CurrentValue, MinValue and
        /// MaxValue use other callbacks.
        /// </summary>
        public static readonly DependencyProperty GaugeRadiusProperty = DependencyProperty.Register("GaugeRadius", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty GaugeBorderThicknessProperty = DependencyProperty.Register("GaugeBorderThickness", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        /// <summary>
        /// Registered under the name GaugeBorderBrush, which matches the CLR wrapper below rather
        /// than this field, so XAML and bindings use GaugeBorderBrush.
        /// </summary>
        public static readonly DependencyProperty GaugeBorderProperty = DependencyProperty.Register("GaugeBorderBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));           
        public static readonly DependencyProperty GaugeBackgroundBrushProperty = DependencyProperty.Register("GaugeBackgroundBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        /// <summary>
        /// MaxValue and MinValue have their own callbacks because the clamp in
        /// OnCurrentValueChanged and every value-to-angle mapping depend on them, so both the
        /// pointer path and the full redraw must rerun.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnMaxValuePropertyChanged));
        public static readonly DependencyProperty ScaleSweepAngleProperty = DependencyProperty.Register("ScaleSweepAngle", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ScaleStartAngleProperty = DependencyProperty.Register("ScaleStartAngle", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ScaleRadiusProperty = DependencyProperty.Register("ScaleRadius", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty MajorTicksCountProperty = DependencyProperty.Register("MajorTicksCount", typeof(Int32), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        /// <summary>
        /// Registered as a double although it counts ticks. DrawScale divides the major step by it
        /// and loops j from 1 up to it, so a fractional value such as 2.5 yields two minor ticks
        /// per step, spaced angleSteps / 2.5 apart.
        /// </summary>
        public static readonly DependencyProperty MinorTicksCountProperty = DependencyProperty.Register("MinorTicksCount", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnMinValuePropertyChanged));
        public static readonly DependencyProperty ScaleValuePrecisionProperty = DependencyProperty.Register("ScaleValuePrecision", typeof(Int32), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty MajorTickSizeProperty = DependencyProperty.Register("MajorTickSize", typeof(Size), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty MajorTickColorProperty = DependencyProperty.Register("MajorTickColor", typeof(Color), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty MinorTickSizeProperty = DependencyProperty.Register("MinorTickSize", typeof(Size), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty MinorTickColorProperty = DependencyProperty.Register("MinorTickColor", typeof(Color), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ScaleLabelColorProperty = DependencyProperty.Register("ScaleLabelColor", typeof(Color), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ScaleLabelSizeProperty = DependencyProperty.Register("ScaleLabelSize", typeof(Size), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ScaleLabelFontSizeProperty = DependencyProperty.Register("ScaleLabelFontSize", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ScaleLabelRadiusProperty = DependencyProperty.Register("ScaleLabelRadius", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty GaugeMiddlePlateProperty = DependencyProperty.Register("GaugeMiddlePlate", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty TicksShapeProperty = DependencyProperty.Register("TicksShape", typeof(Shape), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty IsReversedProperty = DependencyProperty.Register("IsReversed", typeof(bool), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        /// <summary>
        /// Registered as ScaleLabelRotationMode, the CLR property's name, not as LabelRotationMode.
        /// </summary>
        public static readonly DependencyProperty LabelRotationModeProperty = DependencyProperty.Register("ScaleLabelRotationMode", typeof(LabelRotationMode), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty PointerStyleProperty = DependencyProperty.Register("PointerStyle", typeof(NeedleStyle), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty PointerSizeProperty = DependencyProperty.Register("PointerSize", typeof(Size), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty MajorTicksShapeProperty = DependencyProperty.Register("MajorTicksShape", typeof(TickShape), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty MinorTicksShapeProperty = DependencyProperty.Register("MinorTicksShape", typeof(TickShape), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty PointerBrushProperty = DependencyProperty.Register("PointerBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty PointerOffsetProperty = DependencyProperty.Register("PointerOffset", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty RangeRadiusProperty = DependencyProperty.Register("RangeRadius", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty RangeThicknessProperty = DependencyProperty.Register("RangeThickness", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty RangeStartValueProperty = DependencyProperty.Register("RangeStartValue", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        /// <summary>
        /// The six range ends default to NaN, which DrawRange treats as an unset band and skips.
        /// Setting RangeNEndValue to a number turns on band N.
        /// </summary>
        public static readonly DependencyProperty Range1EndValueProperty = DependencyProperty.Register("Range1EndValue", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(Double.NaN, OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range2EndValueProperty = DependencyProperty.Register("Range2EndValue", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(Double.NaN, OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range3EndValueProperty = DependencyProperty.Register("Range3EndValue", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(Double.NaN, OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range4EndValueProperty = DependencyProperty.Register("Range4EndValue", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(Double.NaN, OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range5EndValueProperty = DependencyProperty.Register("Range5EndValue", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(Double.NaN, OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range6EndValueProperty = DependencyProperty.Register("Range6EndValue", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(Double.NaN, OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range1ColorBrushProperty = DependencyProperty.Register("Range1ColorBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range2ColorBrushProperty = DependencyProperty.Register("Range2ColorBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range3ColorBrushProperty = DependencyProperty.Register("Range3ColorBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range4ColorBrushProperty = DependencyProperty.Register("Range4ColorBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range5ColorBrushProperty = DependencyProperty.Register("Range5ColorBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty Range6ColorBrushProperty = DependencyProperty.Register("Range6ColorBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ScaleOuterBorderBrushProperty = DependencyProperty.Register("ScaleOuterBorderBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty PointerCapStyleProperty = DependencyProperty.Register("PointerCapStyle", typeof(CapStyle), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty PointerCapRadiusProperty = DependencyProperty.Register("PointerCapRadius", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty PointerCapColorBrushProperty = DependencyProperty.Register("PointerCapColorBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty PointerCapBorderBrushProperty = DependencyProperty.Register("PointerCapBorderBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ScaleBackgroundBrushProperty = DependencyProperty.Register("ScaleBackgroundBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty PointerBorderBrushProperty = DependencyProperty.Register("PointerBorderBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ValueTextFrameStyleProperty = DependencyProperty.Register("ValueTextFrameStyle", typeof(TextFrameStyle), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ValueTextContentProperty = DependencyProperty.Register("ValueTextContent", typeof(TextStyleContent), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ValueTextProperty = DependencyProperty.Register("ValueText", typeof(string), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ValueTextSizeProperty = DependencyProperty.Register("ValueTextSize", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ValueRadiusProperty = DependencyProperty.Register("ValueRadius", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty GaugeInnerBrushProperty = DependencyProperty.Register("GaugeInnerBrush", typeof(Brush), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty IsGlasReflectionProperty = DependencyProperty.Register("IsGlasReflection", typeof(Visibility), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ValueTextColorProperty = DependencyProperty.Register("ValueTextColor", typeof(Color), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty ElementFontFamilyProperty = DependencyProperty.Register("ElementFontFamily", typeof(FontFamily), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));
        public static readonly DependencyProperty GaugeOffsetProperty = DependencyProperty.Register("GaugeOffset", typeof(double), typeof(CircularGaugeControl), new PropertyMetadata(OnBackgroundPropertyChanged));

        // CLR Properties
        public double GaugeRadius
        {
            get { return (double)GetValue(GaugeRadiusProperty); }
            set { SetValue(GaugeRadiusProperty, value); }
        }
        public double GaugeBorderThickness
        {
            get { return (double)GetValue(GaugeBorderThicknessProperty); }
            set { SetValue(GaugeBorderThicknessProperty, value); }
        }       
        public Brush GaugeBorderBrush
        {
            get 
            {
                return (Brush)GetValue(GaugeBorderProperty);
            }
            set
            {
                SetValue(GaugeBorderProperty, value);
            }
        }
        public Brush GaugeBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(GaugeBackgroundBrushProperty);
            }
            set
            {
                SetValue(GaugeBackgroundBrushProperty, value);
            }
        }
        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }          
        }
        public double ScaleSweepAngle
        {
            get { return (double)GetValue(ScaleSweepAngleProperty); }
            set { SetValue(ScaleSweepAngleProperty, value); }
        }
        public double ScaleStartAngle
        {
            get { return (double)GetValue(ScaleStartAngleProperty); }
            set { SetValue(ScaleStartAngleProperty, value); }
        }
        public double ScaleRadius
        {
            get { return (double)GetValue(ScaleRadiusProperty); }
            set { SetValue(ScaleRadiusProperty, value); }
        }
        public int MajorTicksCount
        {
            get { return (int)GetValue(MajorTicksCountProperty); }
            set { SetValue(MajorTicksCountProperty, value); }
        }
        public double MinorTicksCount
        {
            get { return (double)GetValue(MinorTicksCountProperty); }
            set { SetValue(MinorTicksCountProperty, value); }
        }
        /// <summary>
        /// Number of decimal digits passed to Math.Round for the scale labels and the numeric
        /// readout. Math.Round accepts 0 to 15 digits and throws ArgumentOutOfRangeException
        /// otherwise.
        /// </summary>
        public int ScaleValuePrecision
        {
            get { return (int)GetValue(ScaleValuePrecisionProperty); }
            set { SetValue(ScaleValuePrecisionProperty, value); }
        }
        public Size MajorTickSize
        {
            get { return (Size)GetValue(MajorTickSizeProperty); }
            set { SetValue(MajorTickSizeProperty, value); }
        }
        public Color MajorTickColor
        {
            get { return (Color)GetValue(MajorTickColorProperty); }
            set { SetValue(MajorTickColorProperty, value); }
        }
        public Size MinorTickSize
        {
            get { return (Size)GetValue(MinorTickSizeProperty); }
            set { SetValue(MinorTickSizeProperty, value); }
        }
        public Color MinorTickColor
        {
            get { return (Color)GetValue(MinorTickColorProperty); }
            set { SetValue(MinorTickColorProperty, value); }
        }
        public Color ScaleLabelColor
        {
            get { return (Color)GetValue(ScaleLabelColorProperty); }
            set { SetValue(ScaleLabelColorProperty, value); }
        }
        public Size ScaleLabelSize
        {
            get { return (Size)GetValue(ScaleLabelSizeProperty); }
            set { SetValue(ScaleLabelSizeProperty, value); }
        }
        public double ScaleLabelFontSize
        {
            get { return (double)GetValue(ScaleLabelFontSizeProperty); }
            set { SetValue(ScaleLabelFontSizeProperty, value); }
        }
        public double ScaleLabelRadius
        {
            get { return (double)GetValue(ScaleLabelRadiusProperty); }
            set { SetValue(ScaleLabelRadiusProperty, value); }
        }
        public double GaugeMiddlePlate
        {
            get { return (double)GetValue(GaugeMiddlePlateProperty); }
            set { SetValue(GaugeMiddlePlateProperty, value); }
        }
        public Shape TicksShape
        {
            get { return (Shape)GetValue(TicksShapeProperty); }
            set { SetValue(TicksShapeProperty, value); }
        }
        /// <summary>
        /// Flips the value-to-angle mapping so that MaxValue sits at ScaleStartAngle. Tick
        /// positions stay where they are and only the label texts run backwards. DrawSegment swaps
        /// its corner points so the band arcs still sweep clockwise.
        /// </summary>
        public bool IsReversed
        {
            get { return (bool)GetValue(IsReversedProperty); }
            set { SetValue(IsReversedProperty, value); }
        }
        public NeedleStyle PointerStyle
        {
            get { return (NeedleStyle)GetValue(PointerStyleProperty); }
            set { SetValue(PointerStyleProperty, value); }
        }
        public Size PointerSize
        {
            get { return (Size)GetValue(PointerSizeProperty); }
            set { SetValue(PointerSizeProperty, value); }
        }
        /// <summary>
        /// The raw value as set by callers. Drawing uses the clamped internalCurrentValue, which is
        /// refreshed only when OnCurrentValueChanged gets past its guards or when OnApplyTemplate
        /// runs.
        /// </summary>
        public double CurrentValue
        {
            get { return (double)GetValue(CurrentValueProperty); }
            set { SetValue(CurrentValueProperty, value); }
        }
        public TickShape MajorTicksShape
        {
            get { return (TickShape)GetValue(MajorTicksShapeProperty); }
            set { SetValue(MajorTicksShapeProperty, value); }
        }
        public TickShape MinorTicksShape
        {
            get { return (TickShape)GetValue(MinorTicksShapeProperty); }
            set { SetValue(MinorTicksShapeProperty, value); }
        }
        public Brush PointerBrush
        {
            get { return (Brush)GetValue(PointerBrushProperty); }
            set { SetValue(PointerBrushProperty, value); }
        }
        public LabelRotationMode ScaleLabelRotationMode
        {
            get { return (LabelRotationMode)GetValue(LabelRotationModeProperty); }
            set { SetValue(LabelRotationModeProperty, value); }
        }
        /// <summary>
        /// Distance along the needle from its geometry origin to the pivot. DrawPointer rotates
        /// about (PointerOffset, 0) and moves that point onto the gauge centre, so a positive
        /// offset lets the needle's tail stick out behind the centre.
        /// </summary>
        public double PointerOffset
        {
            get { return (double)GetValue(PointerOffsetProperty); }
            set { SetValue(PointerOffsetProperty, value); }
        }
        public double RangeThickness
        {
            get { return (double)GetValue(RangeThicknessProperty); }
            set { SetValue(RangeThicknessProperty, value); }
        }
        public double RangeRadius
        {
            get { return (double)GetValue(RangeRadiusProperty); }
            set { SetValue(RangeRadiusProperty, value); }
        }
        /// <summary>
        /// Start of the first range band only; bands 2 to 6 start where the previous band ends.
        /// </summary>
        public double RangeStartValue
        {
            get { return (double)GetValue(RangeStartValueProperty); }
            set { SetValue(RangeStartValueProperty, value); }
        }
        public double Range1EndValue
        {
            get { return (double)GetValue(Range1EndValueProperty); }
            set { SetValue(Range1EndValueProperty, value); }
        }
        public double Range2EndValue
        {
            get { return (double)GetValue(Range2EndValueProperty); }
            set { SetValue(Range2EndValueProperty, value); }
        }
        public double Range3EndValue
        {
            get { return (double)GetValue(Range3EndValueProperty); }
            set { SetValue(Range3EndValueProperty, value); }
        }
        public double Range4EndValue
        {
            get { return (double)GetValue(Range4EndValueProperty); }
            set { SetValue(Range4EndValueProperty, value); }
        }
        public double Range5EndValue
        {
            get { return (double)GetValue(Range5EndValueProperty); }
            set { SetValue(Range5EndValueProperty, value); }
        }
        public double Range6EndValue
        {
            get { return (double)GetValue(Range6EndValueProperty); }
            set { SetValue(Range6EndValueProperty, value); }
        }
        public Brush Range1ColorBrush
        {
            get { return (Brush)GetValue(Range1ColorBrushProperty); }
            set { SetValue(Range1ColorBrushProperty, value); }
        }
        public Brush Range2ColorBrush
        {
            get { return (Brush)GetValue(Range2ColorBrushProperty); }
            set { SetValue(Range2ColorBrushProperty, value); }
        }
        public Brush Range3ColorBrush
        {
            get { return (Brush)GetValue(Range3ColorBrushProperty); }
            set { SetValue(Range3ColorBrushProperty, value); }
        }
        public Brush Range4ColorBrush
        {
            get { return (Brush)GetValue(Range4ColorBrushProperty); }
            set { SetValue(Range4ColorBrushProperty, value); }
        }
        public Brush Range5ColorBrush
        {
            get { return (Brush)GetValue(Range5ColorBrushProperty); }
            set { SetValue(Range5ColorBrushProperty, value); }
        }
        public Brush Range6ColorBrush
        {
            get { return (Brush)GetValue(Range6ColorBrushProperty); }
            set { SetValue(Range6ColorBrushProperty, value); }
        }
        public Brush ScaleOuterBorderBrush
        {
            get { return (Brush)GetValue(ScaleOuterBorderBrushProperty); }
            set { SetValue(ScaleOuterBorderBrushProperty, value); }
        }
        public CapStyle PointerCapStyle
        {
            get { return (CapStyle)GetValue(PointerCapStyleProperty); }
            set { SetValue(PointerCapStyleProperty, value); }
        }
        public Brush PointerCapColorBrush
        {
            get { return (Brush)GetValue(PointerCapColorBrushProperty); }
            set { SetValue(PointerCapColorBrushProperty, value); }
        }
        public Brush PointerCapBorderBrush
        {
            get { return (Brush)GetValue(PointerCapBorderBrushProperty); }
            set { SetValue(PointerCapBorderBrushProperty, value); }
        }
        public double PointerCapRadius
        {
            get { return (double)GetValue(PointerCapRadiusProperty); }
            set { SetValue(PointerCapRadiusProperty, value); }
        }
        public Brush ScaleBackgroundBrush
        {
            get { return (Brush)GetValue(ScaleBackgroundBrushProperty); }
            set { SetValue(ScaleBackgroundBrushProperty, value); }
        }
        public Brush PointerBorderBrush
        {
            get { return (Brush)GetValue(PointerBorderBrushProperty); }
            set { SetValue(PointerBorderBrushProperty, value); }
        }
        public TextFrameStyle ValueTextFrameStyle
        {
            get { return (TextFrameStyle)GetValue(ValueTextFrameStyleProperty); }
            set { SetValue(ValueTextFrameStyleProperty, value); }
        }
        public TextStyleContent ValueTextContent
        {
            get { return (TextStyleContent)GetValue(ValueTextContentProperty); }
            set { SetValue(ValueTextContentProperty, value); }
        }
        public string ValueText
        {
            get { return (string)GetValue(ValueTextProperty); }
            set { SetValue(ValueTextProperty, value); }
        }
        public double ValueTextSize
        {
            get { return (double)GetValue(ValueTextSizeProperty); }
            set { SetValue(ValueTextSizeProperty, value); }
        }
        public double ValueRadius
        {
            get { return (double)GetValue(ValueRadiusProperty); }
            set { SetValue(ValueRadiusProperty, value); }
        }
        public Brush GaugeInnerBrush
        {
            get { return (Brush)GetValue(GaugeInnerBrushProperty); }
            set { SetValue(GaugeInnerBrushProperty, value); }
        }
        public Visibility IsGlasReflection
        {
            get { return (Visibility)GetValue(IsGlasReflectionProperty); }
            set { SetValue(IsGlasReflectionProperty, value); }
        }
        public Color ValueTextColor
        {
            get { return (Color)GetValue(ValueTextColorProperty); }
            set { SetValue(ValueTextColorProperty, value); }
        }
        public FontFamily ElementFontFamily
        {
            get { return (FontFamily)GetValue(ElementFontFamilyProperty); }
            set { SetValue(ElementFontFamilyProperty, value); }
        }
        /// <summary>
        /// Subtracted from the Y of the dial centre, the ticks, the labels, the needle, the shadow
        /// and the cap, so a positive value moves the dial up. The value readout's translation in
        /// DrawValue does not include it.
        /// </summary>
        public double GaugeOffset
        {
            get { return (double)GetValue(GaugeOffsetProperty); }
            set { SetValue(GaugeOffsetProperty, value); }
        }

        // Common methods
        static CircularGaugeControl()
        {
            // Points the default style key at this type, so WPF looks up a style keyed by
            // CircularGaugeControl in the theme resources, and that style supplies the template
            // with the named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CircularGaugeControl), new FrameworkPropertyMetadata(typeof(CircularGaugeControl)));
        }

        public CircularGaugeControl()
        {
            // Redraw what changed while hidden
            IsVisibleChanged += (s, e) =>
            {
                // Both change handlers return early while the control is hidden, so becoming
                // visible reruns them to draw whatever changed in the meantime; on becoming hidden
                // they simply return again. The base handlers ignore their argument, which lets
                // IsVisibleChanged's arguments pass straight through.
                OnCurrentValueChanged(e);
                OnBackgroundChanged(e);
            };
        }
        
        /// <summary>
        /// Caches the named parts, clamps the value and draws everything once, without the
        /// visibility check the change handlers have. Order matters: DrawRange must run before
        /// DrawScale, because only DrawRange clears rangeGrid and DrawScale adds its background
        /// sector there. DrawPointer clears pointerGrid and draws its own shadow, so the shadow
        /// from the DrawPointerShadow call just before it does not remain. There is no try/catch
        /// here, so a drawing exception propagates out of template application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The as casts leave a field null when a part is missing or has a different type. The
            // Draw methods use these fields directly, so each part they touch must exist in the
            // template.
            rootGrid = this.GetTemplateChild("LayoutRoot") as Grid;
            pointerGrid = this.GetTemplateChild("pointerGrid") as Grid;
            scaleGrid = this.GetTemplateChild("scaleGrid") as Grid;
            rangeGrid = this.GetTemplateChild("rangeGrid") as Grid;
            valueGrid = this.GetTemplateChild("valueGrid") as Grid;
            Screw = this.GetTemplateChild("Screw") as Grid;
            SmallFrame = this.GetTemplateChild("SmallFrame") as Canvas;
            LargeFrame = this.GetTemplateChild("LargeFrame") as Canvas;
            GlasReflection = this.GetTemplateChild("GlasReflection") as Canvas;

            // Adjustments
            internalCurrentValue = Math.Max(MinValue, Math.Min(MaxValue, CurrentValue));

            // Draw gauge elements
            DrawRange();
            // The value was clamped just above with Math.Max and Math.Min. If MinValue exceeds
            // MaxValue this clamp yields MinValue; e.g. Min 0, Max 100 and value 130 give 100.
            DrawScale();
            DrawPointerShadow();
            DrawPointer();
            DrawValue();

        }

        /// <summary>
        /// The property was registered with this type as its owner, so d is this control, and the
        /// cast only reaches the instance handler. The other static callbacks below do the same.
        /// </summary>
        private static void OnCurrentValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CircularGaugeControl c = d as CircularGaugeControl;
            c.OnCurrentValueChanged(e);
        }

        private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CircularGaugeControl c = d as CircularGaugeControl;
            c.OnBackgroundChanged(e);
        }

        /// <summary>
        /// A new maximum changes the clamp and the angle of every value, so the clamped value is
        /// recomputed first and the full redraw then runs with it.
        /// </summary>
        private static void OnMaxValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CircularGaugeControl c = d as CircularGaugeControl;
            c.OnCurrentValueChanged(e);
            c.OnBackgroundChanged(e);
        }

        private static void OnMinValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CircularGaugeControl c = d as CircularGaugeControl;
            c.OnCurrentValueChanged(e);
            c.OnBackgroundChanged(e);
        }

        /// <summary>
        /// Recomputes the clamped value and redraws only the needle, its shadow and the readout. It
        /// does nothing before initialization, while hidden, or while MinValue exceeds MaxValue; in
        /// that last case internalCurrentValue keeps its previous value. Drawing errors are written
        /// to the console instead of thrown, so setting a property never fails from here.
        /// </summary>
        public virtual void OnCurrentValueChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!IsInitialized || !IsVisible || (MinValue > MaxValue))
                return;

            // Adjustments
            internalCurrentValue = CurrentValue;

            // The clamp works in two tests. With MinValue 0 and MaxValue 100, CurrentValue 130
            // stores 100, -5 stores 0, and 42 stays 42. The guard above ensures MinValue <=
            // MaxValue.
            if (CurrentValue > MaxValue)
                internalCurrentValue = MaxValue;

            if (CurrentValue < MinValue)
                internalCurrentValue = MinValue;

            // Draw changed items for current values
            try
            {
                // DrawPointer redraws the shadow as well. The ranges and the scale are left alone
                // because they do not depend on the current value.
                DrawPointer();
                DrawValue();
            }
            catch (Exception e_)
            { Console.WriteLine(e_.Message); }
        }
        
        /// <summary>
        /// Full redraw for any appearance change. It reuses internalCurrentValue as last clamped.
        /// For MinValue and MaxValue the callback runs OnCurrentValueChanged first, so the clamp is
        /// already current. The order matches OnApplyTemplate, so rangeGrid is cleared before
        /// DrawScale adds to it.
        /// </summary>
        public virtual void OnBackgroundChanged(DependencyPropertyChangedEventArgs e)
        {
            if (!IsInitialized || !IsVisible)
                return;

            try
            {
                DrawRange();
                DrawScale();
                DrawPointerShadow();
                DrawPointer();
                DrawValue();
            }
            catch (Exception e_)
            { Console.WriteLine(e_.Message); }
        }

        public bool IsWPFControl()
        {
            return true;
        }

        /// <summary>
        /// Rebuilds scaleGrid with MajorTicksCount + 1 major ticks and labels, MinorTicksCount
        /// minor ticks after every major tick except the last, and an outer rim arc. It also adds
        /// the scale background band to rangeGrid through DrawSegment. Ticks run clockwise from
        /// ScaleStartAngle over ScaleSweepAngle; IsReversed only changes the label values. Ticks
        /// and labels are centred in the grid and positioned purely by render transforms.
        /// </summary>
        private void DrawScale()
        {
            if (!IsInitialized)
                return;

            // Only scaleGrid is cleared here. The background band goes into rangeGrid, which
            // DrawRange must have cleared just before, or bands from earlier redraws would pile
            // up.
            scaleGrid.Children.Clear();

            // Stays 0 under LabelRotationMode.None, since none of the branches below assigns it in
            // that mode.
            double labelAngle = 0;
            
            // Calculate angle and value steps between ticks
            double angleSteps = ScaleSweepAngle / MajorTicksCount;
            // Example: ScaleSweepAngle 270, MajorTicksCount 10, MinorTicksCount 4, MinValue 0 and
            // MaxValue 100 give angleSteps 27°, minorAngleSteps 6.75° and valueSteps 10, so the
            // labels read 0, 10, … 100.
            double minorAngleSteps = angleSteps / MinorTicksCount;
            double valueSteps = (MaxValue - MinValue) / MajorTicksCount;

            // Draw scale background sector
            Point startOuterSectorPoint = GetCircumferencePoint(GetAngleByValue(MinValue), ScaleRadius);
            // The band runs from MinValue's angle to just short of MaxValue's angle, between radii
            // ScaleRadius and ScaleRadius - MajorTickSize.Height. The 0.0001 pullback, in value
            // units, keeps the start and end apart on a 360° scale, where an arc between identical
            // points would draw nothing.
            Point startInnerSectorPoint = GetCircumferencePoint(GetAngleByValue(MinValue), ScaleRadius - MajorTickSize.Height);
            Point endInnerSectorPoint = GetCircumferencePoint(GetAngleByValue(MaxValue - 0.0001), ScaleRadius - MajorTickSize.Height);
            Point endOuterSectorPoint = GetCircumferencePoint(GetAngleByValue(MaxValue - 0.0001), ScaleRadius);
            // The large-arc flag is needed once the band covers more than half a circle; a 270°
            // sweep gives about 270 > 180, so it is true.
            bool isLargeArc = Math.Abs(GetAngleByValue(MaxValue - 0.0001) - GetAngleByValue(MinValue)) > 180.0;
            // DrawSegment swaps its corners itself when IsReversed is set, so both branches pass
            // the points in the same order.
            if (!IsReversed)
                DrawSegment(startOuterSectorPoint, startInnerSectorPoint, endInnerSectorPoint, endOuterSectorPoint, isLargeArc, ScaleBackgroundBrush, ScaleRadius, MajorTickSize.Height);
            else
                DrawSegment(startOuterSectorPoint, startInnerSectorPoint, endInnerSectorPoint, endOuterSectorPoint, isLargeArc, ScaleBackgroundBrush, ScaleRadius, MajorTickSize.Height);

            // Draw ticks and labels
            for (double i = 0; i <= MajorTicksCount; i++)
            {
                // Major Ticks
                Path tick = new Path();
                tick.Data = GetTickPath(MajorTicksShape, MajorTickSize);
                tick.Fill = new SolidColorBrush(MajorTickColor);
                tick.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                tick.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                // Labels
                TextBlock label = new TextBlock();
                label.FontFamily = ElementFontFamily;
                label.Height = ScaleLabelSize.Height;
                label.Width = ScaleLabelSize.Width;
                label.Foreground = new SolidColorBrush(ScaleLabelColor);
                label.FontSize = ScaleLabelFontSize;
                label.TextAlignment = System.Windows.TextAlignment.Center;
                label.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                label.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                // Text value = minimum + tick * (difference between Maximum and Minimum value) / (number of ticks)
                
                if (IsReversed)
                    label.Text = Math.Round(MaxValue - i * valueSteps, ScaleValuePrecision).ToString();
                else
                    label.Text = Math.Round(MinValue + i * valueSteps, ScaleValuePrecision).ToString();

                // Angle calculation
                double a = ScaleStartAngle + i * angleSteps;
                // Tick i sits at ScaleStartAngle + i × angleSteps whatever IsReversed is. The
                // label text above counts down from MaxValue when reversed (e.g. 100, 90 … 0) and
                // is rounded to ScaleValuePrecision digits. The angle is converted to radians here
                // for Math.Cos and Math.Sin.
                double angle = a * Math.PI / 180;
                // On a full 360° scale the last tick lands on the first one, so the first label is
                // blanked and only the label drawn at i == MajorTicksCount shows at that spot.
                if ((a == ScaleStartAngle) && (ScaleSweepAngle == 360))
                { label.Text = ""; }
                
                // Position of tick and its transformation
                TransformGroup tickTransform = new TransformGroup();
                // The tick geometry is Height long along X and Width across, so the rotation
                // centre (Height/2, Width/2) is the middle of the tick's box. After rotating by a,
                // the translation puts that middle at ScaleRadius - Height/2, so the tick's outer
                // end touches ScaleRadius. Example: ScaleRadius 100, Height 10 and a = 90° shift
                // the tick by about (0, 95 - GaugeOffset) from the grid centre.
                tickTransform.Children.Add(new RotateTransform(a, MajorTickSize.Height / 2, MajorTickSize.Width / 2));
                tickTransform.Children.Add(new TranslateTransform((ScaleRadius - MajorTickSize.Height / 2) * Math.Cos(angle), (ScaleRadius - MajorTickSize.Height / 2) * Math.Sin(angle) - GaugeOffset));
                tick.RenderTransform = tickTransform;

                // Position of label and thier transformation
                if (ScaleLabelRotationMode == LabelRotationMode.Automatic)
                    labelAngle = ((a % 360) > 180) ? 90 + a : 270 + a;
                else if (ScaleLabelRotationMode == LabelRotationMode.SurroundIn)
                    labelAngle = (270 + a) % 360;
                else if (ScaleLabelRotationMode == LabelRotationMode.SurroundOut)
                    labelAngle = (90 + a) % 360;
                // Under Automatic, a = 90 (bottom) and a = 270 (top) both give 360°, so those
                // labels stay upright, and a = 0 gives 270°. SurroundIn gives (270 + a) % 360 and
                // SurroundOut gives (90 + a) % 360, which are 180° apart, so labels face opposite
                // ways in the two modes.
                TransformGroup labelTransform = new TransformGroup();
                // The label turns about its own centre and then moves to ScaleLabelRadius along
                // the tick's direction. Unlike the ticks, no half-size correction is applied, so
                // the label's centre sits on that radius.
                labelTransform.Children.Add(new RotateTransform(labelAngle, ScaleLabelSize.Width / 2, ScaleLabelSize.Height / 2));
                labelTransform.Children.Add(new TranslateTransform(ScaleLabelRadius * Math.Cos(angle), ScaleLabelRadius * Math.Sin(angle) - GaugeOffset));
                label.RenderTransform = labelTransform;

                // Add ticks to grid
                scaleGrid.Children.Add(tick);
                // Each label is added after its tick, so a label that overlaps a tick draws above
                // it.
                scaleGrid.Children.Add(label);

                // Minor Ticks
                // If current angle is the last, there is no need to draw minor ticks
                if (a < ScaleStartAngle + ScaleSweepAngle)
                {
                    // The guard above skips minor ticks after the final major tick. Because j runs
                    // up to MinorTicksCount inclusive, the last minor tick of each step lands at a
                    // + angleSteps. That is the angle of the next major tick, which is added later
                    // and so drawn over it.
                    for (double j = 1; j <= MinorTicksCount; j++)
                    {
                        Path Minortick = new Path();
                        Minortick.Data = GetTickPath(MinorTicksShape, MinorTickSize);
                        Minortick.Fill = new SolidColorBrush(MinorTickColor);
                        Minortick.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        Minortick.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                        // Example: a = 135° with minorAngleSteps 6.75 puts minor ticks at 141.75°,
                        // 148.5°, 155.25° and 162°.
                        double minora = a + j * minorAngleSteps;
                        double minorangle = minora * Math.PI / 180;

                        // Position of minor tick and its transformation
                        TransformGroup minortickTransform = new TransformGroup();
                        // Same placement rule as the major ticks, but using MinorTickSize, so the
                        // outer ends of the minor ticks also touch ScaleRadius.
                        minortickTransform.Children.Add(new RotateTransform(minora, MinorTickSize.Height / 2, MinorTickSize.Width / 2));
                        minortickTransform.Children.Add(new TranslateTransform((ScaleRadius - MinorTickSize.Height / 2) * Math.Cos(minorangle), (ScaleRadius - MinorTickSize.Height / 2) * Math.Sin(minorangle) - GaugeOffset));
                        Minortick.RenderTransform = minortickTransform;

                        // Add Minor ticks to grid
                        scaleGrid.Children.Add(Minortick);
                    }
                }
            }
            
            // Draw round scale
            ArcSegment arc = new ArcSegment();
            // The rim uses ScaleStartAngle and ScaleSweepAngle directly rather than value angles,
            // so IsReversed does not affect it. Above 180° it needs the large-arc flag. The
            // 0.0001° pullback keeps the end point of a 360° rim distinct from its start, so the
            // arc is still drawn.
            if (ScaleSweepAngle > 180)
                arc = new ArcSegment(GetCircumferencePoint(ScaleStartAngle + ScaleSweepAngle - 0.0001, ScaleRadius), new Size(ScaleRadius, ScaleRadius), 0, true, SweepDirection.Clockwise, true);
            else
                arc = new ArcSegment(GetCircumferencePoint(ScaleStartAngle + ScaleSweepAngle, ScaleRadius), new Size(ScaleRadius, ScaleRadius), 0, false, SweepDirection.Clockwise, true);
            // The rim is an open figure with no Fill, stroked with ScaleOuterBorderBrush and
            // placed in gauge coordinates from GetCircumferencePoint.
            Point radStart = GetCircumferencePoint(ScaleStartAngle, ScaleRadius);
            PathFigure drawingArea = new PathFigure(radStart, new PathSegment[] { arc }, false);
            PathGeometry drawingAreaPath = new PathGeometry();
            drawingAreaPath.Figures.Add(drawingArea);
            Path drawingAreaGeom = new Path();
            drawingAreaGeom.Stroke = ScaleOuterBorderBrush;
            drawingAreaGeom.Data = drawingAreaPath;
            scaleGrid.Children.Add(drawingAreaGeom);
        }

        /// <summary>
        /// Rebuilds pointerGrid as shadow, cap and needle, from bottom to top, and rotates the
        /// template's Screw part to follow the needle. The needle geometry points along +X from its
        /// origin. It is rotated to the value's angle about (PointerOffset, 0) and then shifted so
        /// that point lands on the gauge centre.
        /// </summary>
        private void DrawPointer()
        {
            if (!IsInitialized)
                return;

            // Clearing here also removes a shadow added by an earlier DrawPointerShadow call, so
            // the shadow added below is the only one left.
            pointerGrid.Children.Clear();

            // Create Needle
            Path needlePath = new Path();
            needlePath.StrokeThickness = 0.5;
            needlePath.Stroke = PointerBorderBrush;
            needlePath.Data = GetNeedlePath();
            needlePath.Fill = PointerBrush;
            TransformGroup needleTransform = new TransformGroup();

            // Example: GaugeRadius 150, PointerOffset 20, GaugeOffset 0 and angle 202.5° turn the
            // needle 202.5° about (20, 0) and then shift it by (130, 150). The pivot ends up at
            // (150, 150), the same centre GetCircumferencePoint uses.
            needleTransform.Children.Add(new RotateTransform(GetAngleByValue(internalCurrentValue), PointerOffset, 0));
            needleTransform.Children.Add(new System.Windows.Media.TranslateTransform(GaugeRadius - PointerOffset, GaugeRadius - GaugeOffset));
            needlePath.RenderTransform = needleTransform;

            // Draw Needle Cap
            TransformGroup ScrewTransform = new TransformGroup();

            // The Screw part turns by the needle angle minus 90° about the centre given by its own
            // Width and Height, and is lifted by GaugeOffset like the rest of the dial.
            ScrewTransform.Children.Add(new RotateTransform(GetAngleByValue(internalCurrentValue) - 90, Screw.Width / 2, Screw.Height / 2));
            ScrewTransform.Children.Add(new System.Windows.Media.TranslateTransform(0, -GaugeOffset));
            Screw.RenderTransform = ScrewTransform;

            // The cap is centred in pointerGrid by its alignment rather than by absolute
            // coordinates, so only the GaugeOffset shift is applied to it.
            Path capPath = new Path();
            capPath.Data = GetCapPath();
            capPath.Stroke = PointerCapBorderBrush;
            capPath.Fill = PointerCapColorBrush;
            capPath.RenderTransform = new System.Windows.Media.TranslateTransform(0, -GaugeOffset);
            if (PointerCapStyle == CapStyle.FrontCap)
            {
                // Canvas.ZIndexProperty is the ZIndex attached property shared by all panels, so
                // it also orders children in this Grid. FrontCap is raised above the needle even
                // though it is added before it, while BackCap stays behind the needle.
                capPath.SetValue(Canvas.ZIndexProperty, 150);
            }
            // Only the Screw style shows the template's Screw part. For that style GetCapPath
            // returns a figure with no segments, so the screw takes the place of the drawn cap.
            Screw.Visibility = (PointerCapStyle == CapStyle.Screw)
                ? Visibility.Visible : Visibility.Hidden;
            capPath.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            capPath.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            Screw.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            Screw.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            // Add needle to grid
            DrawPointerShadow();
            // Child order sets the stacking: the shadow added by DrawPointerShadow sits lowest,
            // then the cap, then the needle.
            pointerGrid.Children.Add(capPath);
            pointerGrid.Children.Add(needlePath);
        }
        
        /// <summary>
        /// Adds a black copy of the needle at 60% opacity to pointerGrid without clearing the grid,
        /// so it relies on DrawPointer having cleared it first. The copy is turned a little further
        /// toward 90°, which points straight down on screen, by 1/30 of the needle's distance from
        /// vertical. The shift is therefore zero for a vertical needle and reaches 3° for a
        /// horizontal one.
        /// </summary>
        private void DrawPointerShadow()
        {
            if (!IsInitialized)
                return;

            // Create Needle shadow
            Path needlePath = new Path();
            needlePath.Data = GetNeedlePath();
            needlePath.Fill = new SolidColorBrush(Colors.Black);
            needlePath.Opacity = 0.6;
            TransformGroup needleTransform = new TransformGroup();

            RotateTransform rotatePointerShadowTransform = new RotateTransform();
            // Examples: a needle at 0° puts its shadow at 3°, 150° gives 148°, 200° gives about
            // 197.67°, 300° gives 301°, and 90° or 270° leave the shadow on the needle. The four
            // branches cover remainders from 0 to 360.
            if (GetAngleByValue(internalCurrentValue) % 360 >= 0 && GetAngleByValue(internalCurrentValue) % 360 <= 90)
            {
                rotatePointerShadowTransform = new RotateTransform(GetAngleByValue(internalCurrentValue) + (90 - GetAngleByValue(internalCurrentValue) % 360) / 30, PointerOffset, 0);
            }
            else if (GetAngleByValue(internalCurrentValue) % 360 > 90 && GetAngleByValue(internalCurrentValue) % 360 <= 180)
            {
                rotatePointerShadowTransform = new RotateTransform(GetAngleByValue(internalCurrentValue) - (GetAngleByValue(internalCurrentValue) % 360 - 90) / 30, PointerOffset, 0);
            }
            else if (GetAngleByValue(internalCurrentValue) % 360 > 180 && GetAngleByValue(internalCurrentValue) % 360 <= 270)
            {
                rotatePointerShadowTransform = new RotateTransform(GetAngleByValue(internalCurrentValue) - (270 - GetAngleByValue(internalCurrentValue) % 360) / 30, PointerOffset, 0);
            }
            else if (GetAngleByValue(internalCurrentValue) % 360 > 270 && GetAngleByValue(internalCurrentValue) % 360 <= 360)
            {
                rotatePointerShadowTransform = new RotateTransform(GetAngleByValue(internalCurrentValue) + (GetAngleByValue(internalCurrentValue) % 360 - 270) / 30, PointerOffset, 0);

            }
            needleTransform.Children.Add(rotatePointerShadowTransform);
            // Uses the same pivot and centre shift as the needle in DrawPointer, so only the small
            // extra rotation separates the shadow from the needle.
            needleTransform.Children.Add(new TranslateTransform(GaugeRadius - PointerOffset, GaugeRadius - GaugeOffset));
            needlePath.RenderTransform = needleTransform;

            // Add needle to grid
            pointerGrid.Children.Add(needlePath);
        }

        /// <summary>
        /// Clears rangeGrid and draws up to six consecutive coloured bands between RangeRadius and
        /// RangeRadius - RangeThickness. Band 1 runs from RangeStartValue to Range1EndValue, and
        /// band N from Range(N-1)EndValue to RangeNEndValue. A band is skipped while its end is
        /// NaN, the default. Example: RangeStartValue 0, Range1EndValue 60 and Range2EndValue 90
        /// give bands 0–60 and 60–90, and bands 3 to 6 stay off.
        /// </summary>
        private void DrawRange()
        {
            if (!IsInitialized)
                return;

            rangeGrid.Children.Clear();
            // 1st range
            if (!Double.IsNaN(Range1EndValue))
            {
                // Corners are built in the order DrawSegment expects: outer start, inner start,
                // inner end, outer end.
                Point startOuterRangePoint = GetCircumferencePoint(GetAngleByValue(RangeStartValue), RangeRadius);
                Point startInnerRangePoint = GetCircumferencePoint(GetAngleByValue(RangeStartValue), RangeRadius - RangeThickness);
                Point endInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range1EndValue), RangeRadius - RangeThickness);
                Point endOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range1EndValue), RangeRadius);
                // The large-arc flag is set when the band spans more than 180°; e.g. values 0 to
                // 80 on a 0–100 scale with a 270° sweep span 216°.
                bool isLargeArc = Math.Abs(GetAngleByValue(Range1EndValue) - GetAngleByValue(RangeStartValue)) > 180.0;
                DrawSegment(startOuterRangePoint, startInnerRangePoint, endInnerRangePoint, endOuterRangePoint, isLargeArc, Range1ColorBrush, RangeRadius, RangeThickness);
            }

            // 2nd range
            if (!Double.IsNaN(Range2EndValue))
            {
                // Band 2 starts at Range1EndValue's angle, and bands 3 to 6 chain the same way
                // from the previous band's end.
                Point startOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range1EndValue), RangeRadius);
                Point startInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range1EndValue), RangeRadius - RangeThickness);
                Point endInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range2EndValue), RangeRadius - RangeThickness);
                Point endOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range2EndValue), RangeRadius);
                bool isLargeArc = Math.Abs(GetAngleByValue(Range2EndValue) - GetAngleByValue(Range1EndValue)) > 180.0;
                DrawSegment(startOuterRangePoint, startInnerRangePoint, endInnerRangePoint, endOuterRangePoint, isLargeArc, Range2ColorBrush, RangeRadius, RangeThickness);
            }

            // 3rd range
            if (!Double.IsNaN(Range3EndValue))
            {
                Point startOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range2EndValue), RangeRadius);
                Point startInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range2EndValue), RangeRadius - RangeThickness);
                Point endInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range3EndValue), RangeRadius - RangeThickness);
                Point endOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range3EndValue), RangeRadius);
                bool isLargeArc = Math.Abs(GetAngleByValue(Range3EndValue) - GetAngleByValue(Range2EndValue)) > 180.0;
                DrawSegment(startOuterRangePoint, startInnerRangePoint, endInnerRangePoint, endOuterRangePoint, isLargeArc, Range3ColorBrush, RangeRadius, RangeThickness);
            }

            // 4th range
            if (!Double.IsNaN(Range4EndValue))
            {
                Point startOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range3EndValue), RangeRadius);
                Point startInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range3EndValue), RangeRadius - RangeThickness);
                Point endInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range4EndValue), RangeRadius - RangeThickness);
                Point endOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range4EndValue), RangeRadius);
                bool isLargeArc = Math.Abs(GetAngleByValue(Range4EndValue) - GetAngleByValue(Range3EndValue)) > 180.0;
                DrawSegment(startOuterRangePoint, startInnerRangePoint, endInnerRangePoint, endOuterRangePoint, isLargeArc, Range4ColorBrush, RangeRadius, RangeThickness);
            }

            // 5th range
            if (!Double.IsNaN(Range5EndValue))
            {
                Point startOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range4EndValue), RangeRadius);
                Point startInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range4EndValue), RangeRadius - RangeThickness);
                Point endInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range5EndValue), RangeRadius - RangeThickness);
                Point endOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range5EndValue), RangeRadius);
                bool isLargeArc = Math.Abs(GetAngleByValue(Range5EndValue) - GetAngleByValue(Range4EndValue)) > 180.0;
                DrawSegment(startOuterRangePoint, startInnerRangePoint, endInnerRangePoint, endOuterRangePoint, isLargeArc, Range5ColorBrush, RangeRadius, RangeThickness);
            }

            // 6th range
            if (!Double.IsNaN(Range6EndValue))
            {
                Point startOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range5EndValue), RangeRadius);
                Point startInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range5EndValue), RangeRadius - RangeThickness);
                Point endInnerRangePoint = GetCircumferencePoint(GetAngleByValue(Range6EndValue), RangeRadius - RangeThickness);
                Point endOuterRangePoint = GetCircumferencePoint(GetAngleByValue(Range6EndValue), RangeRadius);
                bool isLargeArc = Math.Abs(GetAngleByValue(Range6EndValue) - GetAngleByValue(Range5EndValue)) > 180;
                DrawSegment(startOuterRangePoint, startInnerRangePoint, endInnerRangePoint, endOuterRangePoint, isLargeArc, Range6ColorBrush, RangeRadius, RangeThickness);
            }
        }

        /// <summary>
        /// Builds a closed annular sector from four corners and adds it to rangeGrid, filled and
        /// thinly stroked with the given brush. The outline starts at p1 (outer start), runs inward
        /// to p2, follows a clockwise arc of radius radius - thickness to p3, runs outward to p4,
        /// and returns along a counterclockwise arc of radius radius to p1. The arc sizes assume
        /// the corners lie on those two radii around one centre.
        /// </summary>
        private void DrawSegment(Point p1,
                Point p2,
                Point p3,
                Point p4,
                bool isLargeArc,
                Brush rangeBrush,
                double radius,
                double thickness)
        {
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();

            // The reversed mapping puts lower values at larger angles, so the start corners lie
            // clockwise of the end corners. Swapping p1 with p4 and p2 with p3 makes the inner arc
            // run clockwise from the smaller angle again. Example: reversed 0–100 over start 135°
            // and sweep 270° puts band 0–60 from 405° to 243°; after the swap it starts at 243°.
            if (IsReversed)
            {
                Point temp = p1;
                p1 = p4;
                p4 = temp;
                temp = p2;
                p2 = p3;
                p3 = temp;
            }

            myPathSegmentCollection.Add(new LineSegment()
            {
                Point = p2
            });
            // Clockwise in WPF screen coordinates, where Y grows downward, means increasing angle,
            // which matches GetCircumferencePoint.
            myPathSegmentCollection.Add(new ArcSegment()
            {
                Size = new System.Windows.Size(radius - thickness, radius - thickness),
                Point = p3,
                SweepDirection = SweepDirection.Clockwise,
                IsLargeArc = isLargeArc
            });

            myPathSegmentCollection.Add(new LineSegment()
            {
                Point = p4
            });
            // Returns along the outer radius in the opposite direction, so the outline closes
            // without crossing itself.
            myPathSegmentCollection.Add(new ArcSegment()
            {
                Size = new System.Windows.Size(radius, radius),
                Point = p1,
                SweepDirection = SweepDirection.Counterclockwise,
                IsLargeArc = isLargeArc
            });

            // Stroke and fill share the brush, so the 0.25 stroke with round joins slightly widens
            // the band's edges in the same colour.
            this.rangeIndicator = new Path
            { StrokeLineJoin = PenLineJoin.Round, Stroke = rangeBrush, Fill = rangeBrush, StrokeThickness = 0.25 };

            PathGeometry myPathGeometry = new PathGeometry();
            PathFigureCollection myPathFigureCollection = new PathFigureCollection();
            PathFigure myPathFigure = new PathFigure();

            myPathFigure.IsClosed = true;

            myPathFigure.StartPoint = p1;

            myPathFigure.Segments = myPathSegmentCollection;
            myPathFigureCollection.Add(myPathFigure);

            myPathGeometry.Figures = myPathFigureCollection;
            rangeIndicator.Data = myPathGeometry;
            this.rangeGrid.Children.Add(this.rangeIndicator);
        }

        /// <summary>
        /// Rebuilds valueGrid with a panel that shows ValueText, the rounded clamped value, or
        /// both, and moves the panel toward the middle of the gap the scale leaves. With a frame
        /// style the matching template canvas is shown and the panel moves only vertically. With
        /// None both frames are hidden and the panel moves along the full direction.
        /// </summary>
        private void DrawValue()
        {
            if (!IsInitialized)
                return;
            
            valueGrid.Children.Clear();
            
            // For scale ends from 0° up to 720° this works out to ScaleStartAngle +
            // ScaleSweepAngle / 2 + 180, the direction opposite the scale's middle. Example: start
            // 135 and sweep 270 give end 405, 405 % 360 = 45, and (135 - 45) / 2 + 405 = 450,
            // which is 90°, straight down.
            double valueAngle = (ScaleStartAngle - (ScaleSweepAngle + ScaleStartAngle) % 360) / 2 + ScaleStartAngle + ScaleSweepAngle;
            // When the end is below 360° the modulo does not wrap, and the expression above gives
            // the scale's middle direction, so 180° is added to point opposite it. Example: start
            // 120 and sweep 120 give (120 - 240) / 2 + 240 = 180, then 360.
            if (ScaleStartAngle + ScaleSweepAngle < 360) valueAngle += 180;
            TranslateTransform translate = new TranslateTransform();
            
            // Create wrapper Panel
            StackPanel valuePanel = new StackPanel();
            valuePanel.Height = 36;
            valuePanel.Orientation = System.Windows.Controls.Orientation.Vertical;
            
            // Create content of digital display 
            TextBlock valueBlock = new TextBlock();
            valueBlock.FontSize = ValueTextSize;
            valueBlock.FontFamily = ElementFontFamily;
            valueBlock.Foreground = new SolidColorBrush(ValueTextColor);
            valueBlock.TextWrapping = TextWrapping.NoWrap;
            valueBlock.TextAlignment = System.Windows.TextAlignment.Center;
            valueBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            valuePanel.Children.Add(valueBlock);

            // Value shows the clamped value rounded to ScaleValuePrecision digits; e.g. 42.567
            // with precision 1 shows 42.6. Text shows ValueText as given.
            if (ValueTextContent == TextStyleContent.Value)
            {
                valueBlock.Text = Math.Round(internalCurrentValue, ScaleValuePrecision).ToString();
            }
            else if (ValueTextContent == TextStyleContent.Text)
            {
                valueBlock.Text = ValueText;
            }
            else if (ValueTextContent == TextStyleContent.TextValue)
            {
                // Add separate block
                TextBlock additionalText = new TextBlock();
                // TextValue stacks two lines: ValueText at ValueTextSize on top, then the number
                // below it at 1.5 times that size, so size 12 gives an 18-unit number.
                additionalText.FontSize = 1.5 * ValueTextSize;
                additionalText.FontFamily = ElementFontFamily;
                additionalText.Foreground = new SolidColorBrush(ValueTextColor);
                additionalText.TextWrapping = TextWrapping.NoWrap;
                additionalText.TextAlignment = System.Windows.TextAlignment.Center;
                additionalText.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                additionalText.Text = Math.Round(internalCurrentValue, ScaleValuePrecision).ToString();
                valueBlock.Text = ValueText;
                valuePanel.Children.Add(additionalText);
            }

            // Frame visibility and position are set again on every redraw. A style value outside
            // the three cases leaves the frames as they were and the panel untranslated.
            switch (ValueTextFrameStyle)
            {
                case TextFrameStyle.None:
                    {
                        SmallFrame.Visibility = Visibility.Hidden;
                        LargeFrame.Visibility = Visibility.Hidden;
                        // The offset vector from the origin is ValueRadius along valueAngle; e.g.
                        // radius 40 at 90° gives (0, 40), which moves the panel down from its
                        // layout position.
                        Point valueFrameOffsetVector = GetPointByAngleAndRadius(new Point(0, 0), valueAngle, ValueRadius);
                        translate = new TranslateTransform(valueFrameOffsetVector.X, valueFrameOffsetVector.Y);
                    }; break;

                case TextFrameStyle.SmallFrame:
                    {
                        SmallFrame.Visibility = Visibility.Visible;
                        LargeFrame.Visibility = Visibility.Hidden;
                        // With a frame only the Y component is used, so the panel keeps its
                        // horizontal layout position. The large frame uses ValueRadius + 5.
                        translate = new TranslateTransform(0, GetPointByAngleAndRadius(new Point(0, 0), valueAngle, ValueRadius).Y);
                    }; break;
                case TextFrameStyle.LargeFrame:
                    {
                        LargeFrame.Visibility = Visibility.Visible;
                        SmallFrame.Visibility = Visibility.Hidden;
                        translate = new TranslateTransform(0, GetPointByAngleAndRadius(new Point(0, 0), valueAngle, ValueRadius + 5).Y);
                    }; break;

            }
            valuePanel.RenderTransform = translate;
            valueGrid.Children.Add(valuePanel);
        }

        /// <summary>
        /// Converts a scale angle in degrees and a radius into a point in the gauge's own
        /// coordinates. The centre is (GaugeRadius, GaugeRadius - GaugeOffset), 0° points along +X,
        /// and increasing angles turn clockwise on screen because Y grows downward. Example:
        /// GaugeRadius 150, GaugeOffset 0, angle 90° and radius 100 give (150, 250).
        /// </summary>
        private Point GetCircumferencePoint(double angle, double radius)
        {
            double tempAngle = angle * Math.PI / 180;
            double tempX = GaugeRadius + radius * Math.Cos(tempAngle);
            double tempY = GaugeRadius - GaugeOffset + radius * Math.Sin(tempAngle);
            return new Point(tempX, tempY);
        }

        /// <summary>
        /// Gives the fraction of the way from MinValue to MaxValue, without clamping: MinValue 0
        /// and MaxValue 200 give 0.25 for value 50 and 1.25 for value 250. Equal MinValue and
        /// MaxValue divide by zero, which for doubles yields an infinity or NaN rather than an
        /// exception.
        /// </summary>
        internal double GetRelativeValue(double value)
        {
            return (value - MinValue) / (MaxValue - MinValue);
        }

        /// <summary>
        /// Maps a value linearly to its scale angle in degrees, from ScaleStartAngle over
        /// ScaleSweepAngle. Example: start 135, sweep 270 and relative value 0.25 give 202.5°; with
        /// IsReversed it uses 1 - 0.25 and gives 337.5°. Values outside the range map past the
        /// scale ends, so the needle code passes the clamped value.
        /// </summary>
        internal double GetAngleByValue(double value)
        {
            double angle = ScaleStartAngle;
            double relVal = GetRelativeValue(value);
            if (IsReversed)
                angle = ScaleStartAngle + ScaleSweepAngle * (1 - relVal);
            else angle = ScaleStartAngle + ScaleSweepAngle * relVal;

            return angle;
        }

        /// <summary>
        /// Turns an angle back into a value and returns NaN for a zero sweep. In the forward case
        /// the angle counts as degrees past the scale start: MinValue 0, MaxValue 100, sweep 270
        /// and angle 135 give 50. The reversed case uses 360 - angle in its place, so angle 225
        /// gives the same 50.
        /// </summary>
        internal double GetValueByAngle(double angle)
        {
            double value;
            if (ScaleSweepAngle == 0) return Double.NaN;
            if (IsReversed)
                value = MinValue + ((MaxValue - MinValue) * (360 - angle) / ScaleSweepAngle);
            else
                value = MinValue + ((MaxValue - MinValue) * (angle / ScaleSweepAngle));
            return value;
        }

        /// <summary>
        /// Returns the point at radius along angle (in degrees) from center, with the same screen
        /// orientation as GetCircumferencePoint but without the gauge centre or GaugeOffset.
        /// DrawValue and the TriangleCap needle call it with the origin as the centre.
        /// </summary>
        internal Point GetPointByAngleAndRadius(Point center, double angle, double radius)
        {
            Point valuePoint = new Point();

            angle = (angle * Math.PI) / 180.0;

            valuePoint.X = center.X + radius * Math.Cos(angle);
            valuePoint.Y = center.Y + radius * Math.Sin(angle);

            return valuePoint;
        }

        /// <summary>
        /// Builds the needle shape in local coordinates. The needle runs along +X from the origin
        /// to its tip at PointerSize.Height, and PointerSize.Width is its extent across the X axis,
        /// centred on it. DrawPointer and DrawPointerShadow both call this, so the shadow always
        /// has the needle's shape. A style value outside the cases yields an empty geometry.
        /// </summary>
        private Geometry GetNeedlePath()
        {
            // Create path geometry
            PathGeometry figure = new PathGeometry();
            figure.Figures.Clear();

            // Create path using dependency properties
            PathFigure needlePath = new PathFigure();

            switch (PointerStyle)
            {
                case NeedleStyle.Triangle:
                    {
                        // Anchor point
                        LineSegment SegmentZero = new LineSegment(new Point(PointerSize.Height, 0), true);
                        // Triangle: from the base corner (0, W/2) to the tip (H, 0) and on to the
                        // other base corner. It then passes through (0, 0.1), back to the tip and
                        // to (0, -0.1), and the closed figure returns to the start.
                        LineSegment SegmentOne = new LineSegment(new Point(0, -PointerSize.Width / 2), true);
                        LineSegment SegmentTwo = new LineSegment(new Point(0, 0.1), true);
                        LineSegment SegmentThree = new LineSegment(new Point(PointerSize.Height, 0), true);
                        LineSegment SegmentFour = new LineSegment(new Point(0, -0.1), true);

                        needlePath = new PathFigure(new Point(0, PointerSize.Width / 2),
                            new PathSegment[]
                            { SegmentZero, SegmentOne, SegmentTwo, SegmentThree, SegmentFour}, true);
                        figure.Figures.Add(needlePath);
                    }
                    break;
                // Rectangle: X runs from 0 to Height and Y from -Width/2 to Width/2, so the pivot
                // at (PointerOffset, 0) falls on its centre line.
                case NeedleStyle.Rectangle:
                    {
                        // Anchor point
                        figure.AddGeometry(new RectangleGeometry(new Rect(0, - PointerSize.Width / 2, PointerSize.Height, PointerSize.Width)));
                    }
                    break;
                case NeedleStyle.Pentagon:
                    {
                        // Anchor point
                        LineSegment SegmentZero = new LineSegment(new Point(0, -PointerSize.Width / 2), true);
                        // Pentagon: a rectangular body up to 0.92 × Height, then a point at
                        // (Height, 0); e.g. Height 100 puts the shoulders at x = 92.
                        LineSegment SegmentOne = new LineSegment(new Point(PointerSize.Height * 0.92, -PointerSize.Width / 2), true);
                        LineSegment SegmentTwo = new LineSegment(new Point(PointerSize.Height, 0), true);
                        LineSegment SegmentThree = new LineSegment(new Point(PointerSize.Height * 0.92, PointerSize.Width / 2), true);

                        needlePath = new PathFigure(new Point(0, PointerSize.Width / 2),
                            new PathSegment[]
                            { SegmentZero, SegmentOne, SegmentTwo, SegmentThree }, true);
                        figure.Figures.Add(needlePath);
                    }
                    break;
                case NeedleStyle.Arrow:
                    {
                        // Anchor point
                        
                        LineSegment SegmentOne = new LineSegment(new Point(0, PointerSize.Width * 0.13), true);
                        // Arrow: a shaft 0.26 × Width wide up to 0.83 × Height, and a head whose
                        // barbs reach the full Width back at 0.78 × Height before meeting at the
                        // tip. Example: Width 10 and Height 100 give a shaft from y -1.3 to 1.3
                        // and barbs at x = 78.
                        LineSegment SegmentTwo = new LineSegment(new Point(PointerSize.Height * 0.83, PointerSize.Width * 0.13), true);
                        LineSegment SegmentThree = new LineSegment(new Point(PointerSize.Height * 0.78, PointerSize.Width / 2), true);
                        LineSegment SegmentFour = new LineSegment(new Point(PointerSize.Height, 0), true);
                        LineSegment SegmentFive = new LineSegment(new Point(PointerSize.Height * 0.78, -PointerSize.Width / 2), true);
                        LineSegment SegmentSix = new LineSegment(new Point(PointerSize.Height * 0.83, -PointerSize.Width * 0.13), true);

                        needlePath = new PathFigure(new Point(0, -PointerSize.Width * 0.13),
                            new PathSegment[]
                                      { SegmentOne, SegmentTwo, SegmentThree, SegmentFour,
                                          SegmentFive, SegmentSix }, true);
                        figure.Figures.Add(needlePath);
                    }
                    break;
                case NeedleStyle.TriangleCap:
                    {
                        // TriangleCap: a round base of radius Width/2 around the origin and a
                        // tapering blade ending in a tip 1 unit wide at x = Height. The outline
                        // starts at (-W/2, 0), arcs clockwise to the point at 335°, runs to
                        // (Height, -0.5) and (Height, 0.5), back to the point at 25°, and arcs
                        // clockwise to the start.
                        ArcSegment SegmentZero = new ArcSegment(GetPointByAngleAndRadius(new Point(0, 0), 335, PointerSize.Width / 2), new Size(PointerSize.Width / 2, PointerSize.Width / 2), 0, false, SweepDirection.Clockwise, true);
                        LineSegment Segment = new LineSegment(new Point(PointerSize.Height, -0.5), true);
                        LineSegment SegmentOne = new LineSegment(new Point(PointerSize.Height, 0.5), true);
                        LineSegment SegmentTwo = new LineSegment(GetPointByAngleAndRadius(new Point(0, 0), 25, PointerSize.Width / 2), true);
                        ArcSegment SegmentThree = new ArcSegment(new Point(-PointerSize.Width / 2, 0), new Size(PointerSize.Width / 2, PointerSize.Width / 2), 180, false, SweepDirection.Clockwise, true);

                        needlePath = new PathFigure(new Point(-PointerSize.Width / 2, 0),
                            new PathSegment[]
                                      { SegmentZero, Segment, SegmentOne, SegmentTwo, SegmentThree }, true);
                        figure.Figures.Add(needlePath);
                    }
                    break;
            }
            return figure;
        }

        /// <summary>
        /// Builds the cap drawn at the needle's pivot. BackCap and FrontCap share one circle of
        /// radius PointerCapRadius, made of two half arcs between (0, r) and (2r, r), so its box
        /// spans 0 to 2r and the Center alignment in DrawPointer centres it. The two differ only in
        /// the stacking that DrawPointer sets. Screw yields a figure with no segments, which draws
        /// nothing.
        /// </summary>
        private Geometry GetCapPath()
        {
            PathGeometry figure = new PathGeometry();
            figure.Figures.Clear();

            PathFigure capPath = new PathFigure();
            switch (PointerCapStyle)
            {
                case CapStyle.BackCap:
                    {
                        // Anchor point
                        ArcSegment SegmentOne = new ArcSegment(new Point(2 * PointerCapRadius, PointerCapRadius), new Size(PointerCapRadius, PointerCapRadius), 0, false, SweepDirection.Clockwise, true);
                        ArcSegment SegmentTwo = new ArcSegment(new Point(0, PointerCapRadius), new Size(PointerCapRadius, PointerCapRadius), 180, false, SweepDirection.Clockwise, true);
                        capPath = new PathFigure(new Point(0, PointerCapRadius),
                            new PathSegment[]
                                      { SegmentOne, SegmentTwo }, false);
                    }
                    break;
                case CapStyle.FrontCap:
                    {
                        ArcSegment SegmentOne = new ArcSegment(new Point(2 * PointerCapRadius, PointerCapRadius), new Size(PointerCapRadius, PointerCapRadius), 0, false, SweepDirection.Clockwise, true);
                        ArcSegment SegmentTwo = new ArcSegment(new Point(0, PointerCapRadius), new Size(PointerCapRadius, PointerCapRadius), 180, false, SweepDirection.Clockwise, true);
                        capPath = new PathFigure(new Point(0, PointerCapRadius),
                            new PathSegment[]
                                      { SegmentOne, SegmentTwo }, false);
                    }
                    break;
                case CapStyle.Screw:
                    {
                        capPath = new PathFigure(new Point(0, PointerCapRadius),
                            new PathSegment[]
                                      { }, false);
                    }
                    break;
            }
            figure.Figures.Add(capPath);
            return figure;
        }

        /// <summary>
        /// Builds a tick in local coordinates, with mySize.Height along X and mySize.Width along Y.
        /// After DrawScale's rotation, x = 0 is the inner end and x = Height the outer end. A shape
        /// outside the cases gives an empty geometry.
        /// </summary>
        private Geometry GetTickPath(TickShape myStyle, Size mySize)
        {
            // Create path geometry
            PathGeometry figure = new PathGeometry();
            figure.Figures.Clear();
            switch (myStyle)
            {
                case TickShape.Rectangle:
                    {
                        // Height is the X extent and Width the Y extent, matching the rotation
                        // centre (Height/2, Width/2) used in DrawScale.
                        figure.AddGeometry(new RectangleGeometry(new Rect(0, 0, mySize.Height, mySize.Width)));
                        
                    }
                    break;
                case TickShape.Trapezoid:
                    {
                        // Anchor point
                        LineSegment SegmentOne = new LineSegment(new Point(0, mySize.Width * 0.3), true);
                        // Trapezoid: the narrow end spans 0.3 to 0.7 of the Width at the inner end
                        // x = 0 and widens to the full Width at x = Height. The first segment
                        // repeats the start point.
                        LineSegment SegmentTwo = new LineSegment(new Point(0, mySize.Width * 0.7), true);
                        LineSegment SegmentThree = new LineSegment(new Point(mySize.Height, mySize.Width), true);
                        LineSegment SegmentFour = new LineSegment(new Point(mySize.Height, 0), true);

                        PathFigure tickPath = new PathFigure(new Point(0, mySize.Width * 0.3),
                            new PathSegment[]
                                      { SegmentOne, SegmentTwo, SegmentThree, SegmentFour}, true);
                        figure.Figures.Add(tickPath);
                    }
                    break;
                case TickShape.Triangle:
                    {
                        // Anchor point
                        LineSegment SegmentOne = new LineSegment(new Point(0, mySize.Width / 2), true);
                        LineSegment SegmentTwo = new LineSegment(new Point(mySize.Height, mySize.Width), true);
                        LineSegment SegmentThree = new LineSegment(new Point(mySize.Height, 0), true);

                        // Triangle: an apex at (0, Width/2) on the inner end and a base of the
                        // full Width at x = Height.
                        PathFigure tickPath = new PathFigure(new Point(0, mySize.Width / 2),
                            new PathSegment[]
                                      { SegmentOne, SegmentTwo, SegmentThree}, true);
                        figure.Figures.Add(tickPath);
                    }
                    break;
            }
            return figure;

        }

        /// <summary>
        /// Pointer cap choices. The metadata gives PointerCapStyle no default, so it starts at
        /// Screw, the 0 member, and the template's Screw part shows until another style is set.
        /// </summary>
        public enum CapStyle
        {
            Screw = 0,
            FrontCap = 1,
            BackCap = 2
        }

        /// <summary>
        /// Label rotation modes read by DrawScale. None is the 0 member and so the starting value,
        /// and it leaves every label at 0°.
        /// </summary>
        public enum LabelRotationMode
        {
            None = 0,
            Automatic = 1,
            SurroundIn = 2,
            SurroundOut = 3
        }

        /// <summary>
        /// Needle shapes built by GetNeedlePath. PointerStyle starts at Arrow, the 0 member.
        /// </summary>
        public enum NeedleStyle
        {
            Arrow = 0,
            Rectangle = 1,
            TriangleCap = 2,
            Pentagon = 3,
            Triangle = 4
        }

        /// <summary>
        /// Readout frame choices used by DrawValue. None is the starting value; it hides both frame
        /// canvases and offsets the text in both X and Y.
        /// </summary>
        public enum TextFrameStyle
        {
            None = 0,
            SmallFrame = 1,
            LargeFrame = 2
        }

        /// <summary>
        /// What DrawValue shows. Text is the starting value and shows ValueText alone.
        /// </summary>
        public enum TextStyleContent
        {
            Text = 0,
            Value = 1,
            TextValue = 2
        }

        /// <summary>
        /// Tick outlines from GetTickPath. MajorTicksShape and MinorTicksShape both start at
        /// Rectangle, the 0 member.
        /// </summary>
        public enum TickShape
        {
            Rectangle = 0,
            Trapezoid = 1,
            Triangle = 2
        }

    }
}
