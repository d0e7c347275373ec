/*
 * Holds one calculation as four strings: two operands, an operation and a result, each behind a
 * public property of the same name over a private field. The class has no access modifier, so it
 * is internal to its assembly. CalculatorViewModel creates one instance and exposes matching
 * properties of its own.
 */
namespace MailChat.Model
{
    class CauculatorModel
    {
        /// <summary>
        /// Operands and result are kept as text rather than numbers, so any parsing to numbers or
        /// formatting back to text happens outside this class.
        /// </summary>
        string firstOperand;
        string secondOperand;
        string operation;
        string result;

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

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CauculatorModel() { }
    }
}
