/*
 * Presents a calculator to a WPF view. It owns one CauculatorModel, created with the view model,
 * and offers FirstOperand, SecondOperand, Operation and Result as string properties matching the
 * model's. AddCommand is exposed as an ICommand so a view can bind a button to it. The command
 * field is a DeletgateCommand<string>, which fits the string-taking Add and the static CanAdd
 * predicate.
 */
using System.Windows.Input;
using MailChat.Model;
using MailChat.Command;

namespace MailChat.ViewModel
{
    public class CalculatorViewModel
    {
        /// <summary>
        /// Created in the field initializer, so the model exists before the constructor body runs
        /// and this field is never null.
        /// </summary>
        CauculatorModel calculatorModel = new CauculatorModel();
        DeletgateCommand<string> addCommand;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CalculatorViewModel() { }

        public string FirstOperand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return null; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }

        public string SecondOperand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return null; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }

        public string Operation
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return null; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }

        public string Result
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return null; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Typed as ICommand rather than the concrete command class, so bindings depend only on the
        /// interface.
        /// </summary>
        public ICommand AddCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return null; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Add(string x) { }

        /// <summary>
        /// Static because it reads no instance state; it returns true for any string, null
        /// included.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool CanAdd(string num)
        {
            return true;
        }
    }
}
