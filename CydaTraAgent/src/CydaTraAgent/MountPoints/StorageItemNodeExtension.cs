/*
 * Resolves a backslash-separated path to a node by walking down from a starting node, one child
 * per component, and matching each by its localized name regardless of case.
 */
using System;
using Externals.Datasets.Storage;

namespace CydaTraAgent.MountPoints
{
    public static class StorageItemNodeExtension
    {
        public static StorageItemNode NodeAtPath(this StorageItemNode source, String path)
        {
            lock( source )
            {
                if( String.IsNullOrEmpty( path ) )
                    return source;
                
                StorageItemNode node = source;
                // Empty components are dropped, so "\a\\b\" walks the same two steps as "a\b".
                String[] components = path.Split( new[]{ '\\' }, StringSplitOptions.RemoveEmptyEntries );
                foreach( String component in components )
                {
                    // The walk stops with null at the first component that has no matching child.
                    if( (node = node.ChildWithName( component )) == null )
                        return null;
                }
                return node;
            }
        }


        public static StorageItemNode ChildWithName(this StorageItemNode source, String name)
        {
            lock( source )
                foreach( StorageItemNode node in source.ChildrenNodes )
                if( node.LocalizedName.ToLowerInvariant() == name.ToLowerInvariant() )
                    return node;

            return null;
        }
    }
}
