/*
 * Drives a KNmItcti from the command line. The two arguments go to Set_Appserver, then each line
 * of standard input names a method followed by its non-out arguments. Main finds the method by
 * reflection, builds the argument array with Value and invokes it. It prints the return value and
 * every ref or out parameter through Show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using KNmItctiBD;

namespace KNmItctiExample
{
    /// <summary>
    /// Plays the desktop module: creates a KNmItcti, points it at the application server, then makes
    /// one late-bound call a line of standard input, "Method|value|value...", one value for each
    /// parameter that is not out.
    /// </summary>
    static class Program
    {
        static object Value(string text)
        {
            // A ';' makes the text an array with each piece parsed again, so "1;x;null" becomes
            // {1, "x", DBNull.Value}.
            if (text.Contains(";")) return text.Split(';').Select(Value).ToArray();
            if (text == "null") return DBNull.Value;
            return int.TryParse(text, out int number) ? (object)number : text;
        }

        static string Show(object value)
        {
            // Arrays, nested ones included, print as elements joined by ';', the form Value reads.
            return value is object[] values ? string.Join(";", values.Select(Show)) : Convert.ToString(value);
        }

        static void Main(string[] args)
        {
            using (var knm = new KNmItcti())
            {
                knm.Set_Appserver(args[0], args[1]);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] parts = line.Split('|');
                    MethodInfo method = typeof(KNmItcti).GetMethod(parts[0]);
                    ParameterInfo[] parameters = method.GetParameters();
                    var values = new object[parameters.Length];
                    int next = 1;
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        // Out parameters consume no input field, so next advances apart from i and
                        // their slot stays null until Invoke fills it.
                        if (parameters[i].IsOut) continue;
                        object value = Value(parts[next++]);
                        // Like IDispatch, a value is coerced to a parameter that is not a Variant.
                        Type type = parameters[i].ParameterType;
                        // A string parameter given "5" receives "5" rather than the int 5.
                        values[i] = type == typeof(object) || type.IsByRef ? value : Convert.ChangeType(value, type);
                    }
                    try
                    {
                        // Invoke writes ref and out results back into values, which the loop below
                        // prints.
                        object result = method.Invoke(knm, values);
                        var shown = new List<string>();
                        if (method.ReturnType != typeof(void)) shown.Add(Show(result));
                        for (int i = 0; i < parameters.Length; i++)
                            if (parameters[i].ParameterType.IsByRef) shown.Add(parameters[i].Name + "=" + Show(values[i]));
                        Console.WriteLine(parts[0] + ": " + string.Join(" ", shown));
                    }
                    catch (TargetInvocationException ex)
                    {
                        // Exceptions thrown inside the called method arrive wrapped, and the loop
                        // goes on to the next line.
                        Console.WriteLine(parts[0] + " failed: " + ex.InnerException.Message);
                    }
                }
            }
        }
    }
}
