using System.Drawing;

using GARSALIX.Components.PDF4NET;

namespace GARSALIX.Components.PDF4NET
{
 /// <summary>
 /// Describes a rectangle in display space.
 /// </summary>
 public class DisplayRectangle
 {
 private double left;
 private double top;
 private double width;
 private double height;

 /// <summary>
 /// Initializes a new instance of the <see cref="DisplayRectangle"/> class.
 /// </summary>
 public DisplayRectangle()
 { }

 /// <summary>
 /// Initializes a new instance of the <see cref="DisplayRectangle"/> class.
 /// </summary>
 /// <param name="left">The left coordinate for the rectangle.</param>
 /// <param name="top">The top coordinate for the rectangle.</param>
 /// <param name="width">The width of the rectangle.</param>
 /// <param name="height">The height of the rectangle.</param>
 public DisplayRectangle(double left, double top, double width, double height)
 {
 this.left = left;
 this.top = top;
 this.width = width;
 this.height = height;
 }

 /// <summary>
 /// Initializes a new instance of the <see cref="DisplayRectangle"/> class.
 /// </summary>
 /// <param name="rectangle">A RectangleF structure which supplies the coordinates of the rectangle.</param>
 public DisplayRectangle(RectangleF rectangle)
 {
 this.left = rectangle.Left;
 this.top = rectangle.Top;
 this.width = rectangle.Width;
 this.height = rectangle.Height;
 }

 /// <summary>
 /// Gets or sets the left coordinate of this rectangle.
 /// </summary>
 /// <value>The left coordinate of this rectangle.</value>
 public double Left
 {
 get { return left; }
 set { left = value; }
 }

 /// <summary>
 /// Gets or sets the top coordinate of this rectangle.
 /// </summary>
 /// <value>The top coordinate of this rectangle.</value>
 public double Top
 {
 get { return this.top; }
 set { this.top = value; }
 }

 /// <summary>
 /// Gets or sets the width of this rectangle.
 /// </summary>
 /// <value>The width of this rectangle.</value>
 /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the value specified for Width is negative.</exception>
 public double Width
 {
 get { return this.width; }
 set
 {
 if (value < 0)
 {
 throw new System.ArgumentOutOfRangeException("Width cannot be less than zero.");
 }

 this.width = value;
 }
 }

 /// <summary>
 /// Gets or sets the height of this rectangle.
 /// </summary>
 /// <value>The height of this rectangle.</value>
 /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the value specified for Height is negative.</exception>
 public double Height
 {
 get { return this.height; }
 set
 {
 if (value < 0)
 {
 throw new System.ArgumentOutOfRangeException("Height cannot be less than zero.");
 }

 this.height = value;
 }
 }

 /// <summary>
 /// Determines whether this instance intersects the specified display rectangle.
 /// </summary>
 /// <param name="displayRect">A display rectangle to test.</param>
 /// <returns><see langword="true"/> if there is an intersection; otherwise <see langword="false"/>.</returns>
 public bool Intersects(DisplayRectangle displayRect)
 {
 bool intersects = false;

 if (displayRect != null)
 {
 // Edges are inclusive, so rectangles that only touch (one's right edge equals the other's left)
 // count as intersecting. A null argument gives false.
 intersects = displayRect.Left <= Left + Width &&
 displayRect.Left + displayRect.Width >= Left &&
 displayRect.Top <= Top + Height &&
 displayRect.Top + displayRect.Height >= Top;
 }

 return intersects;
 }

 /// <summary>
 /// Returns a <see cref="T:System.String"/> that represents the current
 /// <see cref="T:GARSALIX.Components.PDF4NET.DisplayRectangle"/>.
 /// </summary>
 /// <returns>A <see cref="T:System.String"/> that represents the current
 /// <see cref="T:GARSALIX.Components.PDF4NET.DisplayRectangle"/>.</returns>
 public override string ToString()
 {
 // Formatting is culture-invariant with up to six decimals, so 1.5 always prints as "1.5" and
 // never with a comma.
 return string.Format(System.Globalization.CultureInfo.InvariantCulture,
 "[L:{0:0.######} T:{1:0.######} W:{2:0.######} H:{3:0.######}]",
 left, this.top, this.width, this.height);
 }

 /// <summary>
 /// Returns the equivalent <see cref="System.Drawing.RectangleF"/> structure
 /// for this display rectangle.
 /// </summary>
 /// <returns>The equivalent <see cref="System.Drawing.RectangleF"/> structure
 /// for this display rectangle.</returns>
 internal RectangleF ToRectangleF()
 {
 // Narrowing to float loses precision beyond about seven significant digits.
 return new RectangleF((float)left,
 (float)this.top,
 (float)this.width,
 (float)this.height);
 }
 }
}
