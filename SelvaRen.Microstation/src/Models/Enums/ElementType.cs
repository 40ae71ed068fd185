/*
 * Flags enum with one bit per element kind, so kinds combine with bitwise OR. For example, Line |
 * Arc is 1 + 512 = 513, and None (0) means no kind is set.
 */
using System;

namespace SelvaRen.Microstation.Models.Enums
{
    [Flags]
    public enum ElementType
    {
        None = 0,
        Line = 1 << 0,
        LineString = 1 << 1,
        Ellipse = 1 << 2,
        Cell = 1 << 3,
        Dimension = 1 << 4,
        Text = 1 << 5,
        TextNode = 1 << 6,
        Shape = 1 << 7,
        Curve = 1 << 8,
        Arc = 1 << 9,
        Tag = 1 << 10,
        ComplexString = 1 << 11,
        Conic = 1 << 12,
        ComplexShape = 1 << 13,
        Surface = 1 << 14,
        Solid = 1 << 15,
        Bspline = 1 << 16,
        SharedCell = 1 << 17,
        SharedCellDefinition = 1 << 18
    }
}
