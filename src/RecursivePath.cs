/*
 * A path over board spaces, built as a backward chain: each node holds a space and an optional
 * link to the node before it. path_length walks the links and counts the nodes. getTiles collects
 * the distinct spaces along the chain.
 */
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;

public class RecursivePath 
{
    public BoardSpace   space;
    public Maybe<RecursivePath>   previous_tile;

    public RecursivePath(BoardSpace _space)
    {
        space = _space;
        previous_tile = new Maybe<RecursivePath>();
    }

    public RecursivePath(BoardSpace _space, Maybe<RecursivePath> _previous)
    {
        space = _space;
        previous_tile = _previous;
    }

    public int  path_length
    {
        get
        {
            // Counts this node first, so a path with no previous link has length 1.
            int     length = 1;
            RecursivePath   last = this;

            while (last.previous_tile.is_some)
            {
                last = last.previous_tile.value;
                length += 1;
            }

            return length;
        }
    }

    public HashSet<BoardSpace>  getTiles()
    {
        RecursivePath               last = this;
        // A HashSet drops repeated spaces, so its count can be lower than path_length.
        HashSet<BoardSpace>         tiles = new HashSet<BoardSpace>();

        tiles.Add(last.space);

        while (last.previous_tile.is_some)
        {
            last = last.previous_tile.value;
            tiles.Add(last.space);
        }

        return tiles;
    }
}
