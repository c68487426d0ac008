/*
 * Draws a scanner frame over its own children. After the children are drawn it clears a rectangle
 * in the middle of the view, then marks the four corners of that rectangle with yellow L-shaped
 * strokes 150 pixels long. Children are never positioned, because OnLayout does nothing.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace MinoNia.App.Views.Custom
{
    public class CameraViewPort : ViewGroup
    {
        public CameraViewPort(Context context) : base(context)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            return;
        }

        public CameraViewPort(Context context, IAttributeSet attributeSet) : base(context, attributeSet)
        {
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            base.DispatchDraw(canvas);
            int cornerRadius = 1;
            int cornerLineLength = 150;

            Paint paint = new Paint { AntiAlias = true };
            // Clear mode erases the pixels that the rounded rectangle covers instead of painting
            // over them.
            paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Clear));

            // The window spans 10%–90% of the width and 25%–75% of the height. For a 1000×800 view
            // that gives left 100, right 900, top 200 and bottom 600. Width / 10 and Height / 4
            // are integer divisions, so fractions are dropped before the result becomes a float.
            float left = Width / 10;
            float right = Width * 0.9f;
            float top = Height / 4;
            float bottom = (Height / 4) * 3;

            RectF rectF = new RectF(left, top, right, bottom);

            Paint cornerPaint = new Paint() { AntiAlias = true, StrokeWidth = 4, Color = Color.Yellow };
            cornerPaint.SetStyle(Paint.Style.Stroke);
            canvas.DrawRoundRect(rectF, cornerRadius, cornerRadius, paint);

            // Each corner line starts half the 4-pixel stroke beyond the corner point, so the
            // horizontal and vertical strokes overlap into a solid square corner.
            float halfOfStroke = cornerPaint.StrokeWidth / 2;
            //Левый верхний угол
            canvas.DrawLine(left, top - halfOfStroke, left, top + cornerLineLength, cornerPaint);
            canvas.DrawLine(left - halfOfStroke, top, left + cornerLineLength, top, cornerPaint);

            //Правый верхний угол
            canvas.DrawLine(right, top - halfOfStroke, right, top + cornerLineLength, cornerPaint);
            canvas.DrawLine(right + halfOfStroke, top, right - cornerLineLength, top, cornerPaint);

            //Левый нижний угол
            canvas.DrawLine(left, bottom + halfOfStroke, left, bottom - cornerLineLength, cornerPaint);
            canvas.DrawLine(left - halfOfStroke, bottom, left + cornerLineLength, bottom, cornerPaint);

            //Правый нижний угол
            canvas.DrawLine(right, bottom + halfOfStroke, right, bottom - cornerLineLength, cornerPaint);
            canvas.DrawLine(right + halfOfStroke, bottom, right - cornerLineLength, bottom, cornerPaint);
        }
    }
}
