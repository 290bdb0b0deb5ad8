/*
 * Exposes only an event whose handlers are given a T.
 */
using System;

namespace TorvaRio
{
	public interface IProperty<T>
	{
		event Action<T> OnValueChange;
	}
}
