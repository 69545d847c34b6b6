/*
 * Generic two-way conversion contract, with one Convert overload for each direction.
 */
using System;

namespace CylaTec.Design
{
    public interface IConverter<I, J>
    {
        J Convert(I iobj);
        I Convert(J jobj);
    }
}
