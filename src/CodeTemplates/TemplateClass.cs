/*
 * An empty public class with no members, fields or behaviour.
 */
namespace Game.CodeTemplates
{
    public class TemplateClass
    {
    }
}
