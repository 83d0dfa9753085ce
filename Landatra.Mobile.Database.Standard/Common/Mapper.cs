using System;
using System.Reflection;

namespace Landatra.Mobile.Database.Standard.Common
{
    /// <summary>
    /// This class is used to map realm obgect to normal C# object.
    /// </summary>
    public static class Mapper
    {
        /// <summary>
        /// This method helps to convert realm object to normal object
        /// </summary>
        public static TRt Map<TRt, TS>(this TS source)
        {
            //Creating the instance of return type.
            TRt destination = Activator.CreateInstance<TRt>();
            //Get the properties of source argument. 
            var sourceProperties = source.GetType().GetRuntimeProperties();
            //Get the type of return type.
            var destinationType = destination.GetType();
            // Names are matched exactly. A destination without the name is skipped, but a
            // same-named property of another type makes SetValue throw. A null source throws, and
            // TRt needs a parameterless constructor.
            foreach (var sourceProperty in sourceProperties)
            {
                //Getting the value of source property for each property.
                var propertyValue = sourceProperty.GetValue(source);
                //Getting the destination property and set the value to desttination  property. 
                destinationType.GetRuntimeProperty(sourceProperty.Name)?.
                    SetValue(destination, propertyValue);
            }
            return destination;
        }

        /// <summary>
        /// The same mapping with the source type taken from the object itself.
        /// </summary>
        public static TRt Map<TRt>(this object source) => Map<TRt, object>(source);
    }
}
