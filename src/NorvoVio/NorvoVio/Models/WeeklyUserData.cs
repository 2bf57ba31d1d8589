using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class WeeklyUserData
    {

    }
}
