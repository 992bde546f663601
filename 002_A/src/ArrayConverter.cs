/*
 * Declares two static converters, one from int and one from ulong to string.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

public class ArrayConverter
{
    static Converter<int, string> intConverter;

    static Converter<ulong, string> ulongConverter;
}
