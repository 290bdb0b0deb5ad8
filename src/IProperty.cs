using System;

namespace TorvaRio
{
	public interface IProperty<T>
	{
		T Value { get; }

		event Action<T> OnValueChange;
	}
}
