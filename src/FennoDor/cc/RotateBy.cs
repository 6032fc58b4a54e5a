/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using FennoDor;
using UnityEngine;

namespace FennoDor.cc
{
    public class RotateBy
    {
        public RotateBy() { }
    }
}
