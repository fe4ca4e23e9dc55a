/*
 * Describes an entity template: an id plus component and system types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia.ECS
{
    public class TemplateEntity
    {
        public int id;
        public List<Type> system;
        public List<Type> uComponent;
    }
}
