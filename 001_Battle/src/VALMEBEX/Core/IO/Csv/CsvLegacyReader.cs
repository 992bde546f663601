/*
 * CSV reader settings: how a missing field is filled, how a parse error is handled, and which
 * values get trimmed.
 */
using System;
using System.Diagnostics.Contracts;

namespace VALMEBEX.Core.IO.Csv {
    public enum MissingFieldAction {
        ParseError,
        ReplaceByEmpty,
        ReplaceByNull
    }

    public enum ParseErrorAction {
        RaiseEvent,
        AdvanceToNextLine,
        ThrowException
    }

    [Flags]
    public enum ValueTrimmingOptions {
        None,
        UnquotedOnly,
        QuotedOnly,
        /// <summary>
        /// Implicitly 3, which equals UnquotedOnly | QuotedOnly, so it tests as containing both
        /// flags.
        /// </summary>
        All
    }
}
