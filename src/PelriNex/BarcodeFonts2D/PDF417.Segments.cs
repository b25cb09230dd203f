/*
 * PDF417 helpers: one records a segment's start, end, length and text type; the other holds an
 * array of them with size and capacity.
 */
namespace PelriNex.BarcodeFonts2D;
using System;

public partial class PDF417 : IDisposable
{
    private class listElement
    {
        public int length;

        public int start;

        public int end;

        public int texttype;

    }

    private class nodeList
    {
        public listElement[] parray;

        public int size;

        public int capacity;

    }
}
