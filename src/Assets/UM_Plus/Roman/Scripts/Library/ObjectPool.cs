/*
 * Hands out objects from a stack, most recently pushed first, and falls back to the factory when
 * the stack is empty; CreatePoolObject prefills count objects (none for zero or less), and Clear
 * empties the stack.
 */
using System;
using System.Collections.Generic;

namespace PelbeLor.Library
{
    public class ObjectPool<T>
    {
        private readonly Func<T> m_factory;
        private readonly Stack<T> m_pool = new Stack<T>();

        public ObjectPool(Func<T> factory)
        {
            m_factory = factory;
        }

        public T PopObject()
        {
            return m_pool.Count > 0 ? m_pool.Pop() : m_factory();
        }

        public void CreatePoolObject(int count)
        {
            for (int i = 0; i < count; i++)
            {
                m_pool.Push(m_factory());
            }
        }

        public void Clear()
        {
            m_pool.Clear();
        }
    }
}
