// Stand-in for McNeel's GH_IO (not available here): the kinds of value an item can hold. The numbers
// are our own and are the type codes of our binary format.

namespace GH_IO.Types
{
    public enum GH_Types
    {
        empty = 0,
        gh_bool = 1,
        gh_byte = 2,
        gh_int32 = 3,
        gh_int64 = 4,
        gh_single = 5,
        gh_double = 6,
        gh_decimal = 7,
        gh_date = 8,
        gh_guid = 9,
        gh_string = 10,
        gh_byte_array = 11,
        gh_double_array = 12,
        gh_point = 13,
        gh_pointf = 14,
        gh_size = 15,
        gh_sizef = 16,
        gh_rectangle = 17,
        gh_rectanglef = 18,
        gh_colour = 19,
        gh_bitmap = 20,
        gh_point2d = 21,
        gh_point3d = 22,
        gh_point4d = 23,
        gh_interval1d = 24,
        gh_interval2d = 25,
        gh_line = 26,
        gh_boundingbox = 27,
        gh_plane = 28,
        gh_version = 29,
    }
}
