/*
 * Two-value enumerations for page transitions and axis directions, each starting at zero.
 */
namespace GARSALIX.Components.PDF4NET
{
public enum TransitionDimension
{
    Horizontal = 0,
    Vertical = 1
}

public enum TransitionMotionDirection
{
	Inward = 0,
	Outward = 1
}

public enum XAxisDirection
{
	LeftToRight = 0,
	RightToLeft = 1
}

public enum YAxisDirection
{
	TopToBottom = 0,
	BottomToTop = 1
}
}
