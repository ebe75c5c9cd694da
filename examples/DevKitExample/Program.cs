using System;
using DevKit.L10N;

namespace DevKitExample
{
    class Program
    {
        static void Main()
        {
            // Prints the bundled English label of the search field.
            Console.WriteLine(Localized.String("Search_UserAction"));
        }
    }
}
