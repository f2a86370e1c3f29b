/*
 * Checks PriorityQueue<T> with squares ordered by Cost and hashed by Id: the cheapest item pops
 * first, Replace reorders an item whose cost changed after it was added, and a second item sharing
 * an Id is rejected.
 */
using System;
using Xunit;

public class PriorityQueueTests
{
    private sealed class Square : IComparable<Square>
    {
        public int Id;
        public int Cost;

        public int CompareTo(Square other)
        {
            return Cost.CompareTo(other.Cost);
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }

    [Fact]
    public void PopsTheCheapestFirstAndFollowsACostThatWasLowered()
    {
        PriorityQueue<Square> open = new PriorityQueue<Square>();
        Square a = new Square { Id = 1, Cost = 5 };
        Square b = new Square { Id = 2, Cost = 3 };
        Square c = new Square { Id = 3, Cost = 8 };
        open.Add(a);
        open.Add(b);
        open.Add(c);
        // Costs start at a 5, b 3, c 8; lowering c to 1 and calling Replace must make c pop first,
        // then b, which leaves only a.
        c.Cost = 1;
        open.Replace(c);

        Assert.True(open.Contains(a));
        Assert.Same(c, open.PopMin());
        Assert.Same(b, open.PopMin());
        Assert.False(open.Contains(b));
        Assert.Equal(1, open.Count);
        // The new square is a different object but has a's Id, so it has a's hash code; the test
        // expects Add to throw.
        Assert.Throws<Exception>(() => open.Add(new Square { Id = 1, Cost = 0 }));
    }
}
