/*
 * Observable values: Property holds a value and raises OnValueChange with the new value only when
 * Set receives one that differs by Equals, so Set(5) on a value of 5 raises nothing.
 */
using System;

namespace TorvaRio
{
	public class IntProperty : Property<int>
	{
		public IntProperty(int value) : base(value)
		{
		}
	}
	
	public class TimeSpanProperty : Property<TimeSpan>
	{
		public TimeSpanProperty(TimeSpan value) : base(value)
		{
		}
	}

	public class Property<T> : IProperty<T>
	{
		private T _value;

		public Property(T value)
		{
			_value = value;
		}

		public T Value => _value;

		public event Action<T> OnValueChange;

		public void Set(T value)
		{
			if (Equals(_value, value))
				return;
			_value = value;
			OnValueChange?.Invoke(_value);
		}
	}
}
