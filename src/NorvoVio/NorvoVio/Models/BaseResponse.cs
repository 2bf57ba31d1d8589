/*
 * Carries a success flag, a message and separate exception text, with no behavior.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class BaseResponse
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public string Exception_message { get; set; }
    }
}
