/*
 * Declares an empty internal class with no members.
 */
using CylaTec.Maths.LinearFilters;

namespace Pritevio {
    class UnitRootsSearcher {
    }
}
