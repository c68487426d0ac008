/*
 * Named control characters for building printer command strings; GS takes its code from
 * ControlHex.GS and A is code 65.
 */
using System;

namespace MinoNia.App.Core.Domain.NetworkPrinting
{
    public static class ControlChar
    {
        public static char NULL => Convert.ToChar(0);
        public static char GS => Convert.ToChar(ControlHex.GS);
        public static char A => Convert.ToChar(65);
    }
}
