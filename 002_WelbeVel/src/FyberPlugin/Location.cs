/*
 * Plain container for a position as longitude and latitude doubles.
 */
using System;

namespace FyberPlugin
{
    public class Location
    {
        public Double Long { get; set; }
        public Double Lat { get; set; }
    }
}
