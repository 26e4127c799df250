/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using System;

namespace PCSpeedUpFree.Converter
{
    public class Converter
    {
        public Converter()
        {
        }
    }
}
