/*
 * Ordered arguments for a function call, turned into the forms that reflection needs. Integer
 * operands become int both in the type array used to pick an overload and in the value array
 * passed to Invoke, so the two stay consistent. The getters use 1-based positions and return null
 * instead of throwing.
 */
using System; 
using System.Collections.Generic;

namespace Vallator.Parsers
{
    public class ParameterList : List<Vallator.Parsers.Operand>
    {
        internal object[] ToObjectParamArray()
        {
            object[] array = new object[base.Count];
            for (int i = 0; i <  base.Count; i++)
            {
                object value = base[i].Value;
                if (base[i].ValueType == ValueType.Integer)
                {
                    int intValue = 0;
                    try
                    {
                        // Integer operands hold long, and reflection needs int parameters. A value
                        // outside the int range throws OverflowException and is passed on as long.
                        intValue = Convert.ToInt32(value);
                        array[i] = intValue;
                    }
                    catch
                    {
                        array[i] = value;
                    }
                }
                else
                {
                    array[i] = value;
                }
            }
            return array;
        }

        /// <summary>
        /// Integers map to int to match ToObjectParamArray. A null value maps to object.
        /// </summary>
        internal Type[] ToTypeParamArray()
        {
            Type[] typeArray = new Type[base.Count];
            for (int i = 0; i < base.Count; i++)
            {
                if (base[i].ValueType == ValueType.Integer)
                {
                    typeArray[i] = typeof(int);
                }
                else if (base[i].ValueType == ValueType.Unknown)
                {
                    typeArray[i] = typeof(object);
                }
                else
                {
                    typeArray[i] = base[i].Value == null ? typeof(object) : base[i].Value.GetType();
                }
            }
            return typeArray;
        }

        /// <summary>
        /// The position is 1-based, so 1 is the first argument, and 0 or a value past Count returns
        /// null.
        /// </summary>
        public object GetParameter(int position)
        {
            if ((position < 1) || (position > base.Count))
            {
                return null;
            }
            Vallator.Parsers.Operand operand = base[position - 1];
            if (operand == null)
            {
                return null;
            }
            return operand.Value;
        }

        public string GetStringParameter(int position)
        {
            if ((position < 1) || (position > base.Count))
            {
                return null;
            }
            Vallator.Parsers.Operand operand = base[position - 1];
            if (operand == null)
            {
                return null;
            }
            // Non-string values give null, not their text.
            if (operand.ValueType == ValueType.String)
            {
                return (string)operand.Value;
            }
            return null;
        }
 
    }
}
