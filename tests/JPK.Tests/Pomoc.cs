/*
 * Reads fields and calls methods of any visibility by name through reflection, so tests can drive
 * a form's private controls and event handlers directly.
 */
using System.Reflection;

namespace JPK.Tests
{
    /// <summary>Reaches the program's private controls and handlers, as the designer wiring does.</summary>
    public static class Pomoc
    {
        const BindingFlags Wszystkie = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Pole<T>(object o, string nazwa) => (T)o.GetType().GetField(nazwa, Wszystkie).GetValue(o);

        public static object Wywolaj(object o, string metoda, params object[] argumenty) => o.GetType().GetMethod(metoda, Wszystkie).Invoke(o, argumenty);

        /// <summary>
        /// Passes a null sender and EventArgs.Empty, which fits the two-argument signature of a
        /// WinForms click handler.
        /// </summary>
        public static void Klik(object o, string handler) => Wywolaj(o, handler, null, System.EventArgs.Empty);
    }
}
