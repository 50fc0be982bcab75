/*
 * NativeUtilities stand-in (stubs/NativeUtilities): stands in for the maker's NativeUtilities device library, the
 * native plugin that CryptoUtilities (002_Scripts/src/Framework/Native_Utilities/CrossPlatform/CryptoUtilities.cs)
 * calls through [DllImport("NativeUtilities")]. Own code written from those C# callers, not the plugin's:
 * - _gcapi_crypt(key, data, num_items): the keyed hash of the game's server calls (GCServerCall, GCSocialCall): the
 *   key's first two characters (the salt, '.' for any missing), then 11 characters of ./0-9A-Za-z from the MD5 of the
 *   salt followed by the data items in ordinal (byte) order; the servers (stubs/MetricsServer) check the same;
 * - _gcapi_arc4_encrypt(key, data) / _gcapi_arc4_decrypt(key, hex): RC4 with the key over the text's UTF-8 bytes, the
 *   encrypted form upper-case hex (as CryptoUtilities.hexify_bytes; dehexify_string reads either case);
 * - _gcapi_arc4_byte_encrypt / _gcapi_arc4_byte_decrypt(key, data, data_len): RC4 in place, returning the length
 *   (0 on failure);
 * - _gcapi_md5_string(text): the lower-case hex MD5 of the text (as CryptoUtilities.md5_hash and string.gc_md5).
 * Strings come in and go out as UTF-8; each returned string is malloc'd (the .NET marshaller frees it with free()).
 * A missing key or text, or bad hex, gives NULL (or 0).
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

/* ----- MD5 (RFC 1321) ----- */

typedef struct
{
	uint32_t state[4];
	uint64_t length;
	unsigned char buffer[64];
	size_t used;
} md5_context;

static const uint32_t MD5_K[64] =
{
	0xd76aa478, 0xe8c7b756, 0x242070db, 0xc1bdceee, 0xf57c0faf, 0x4787c62a, 0xa8304613, 0xfd469501,
	0x698098d8, 0x8b44f7af, 0xffff5bb1, 0x895cd7be, 0x6b901122, 0xfd987193, 0xa679438e, 0x49b40821,
	0xf61e2562, 0xc040b340, 0x265e5a51, 0xe9b6c7aa, 0xd62f105d, 0x02441453, 0xd8a1e681, 0xe7d3fbc8,
	0x21e1cde6, 0xc33707d6, 0xf4d50d87, 0x455a14ed, 0xa9e3e905, 0xfcefa3f8, 0x676f02d9, 0x8d2a4c8a,
	0xfffa3942, 0x8771f681, 0x6d9d6122, 0xfde5380c, 0xa4beea44, 0x4bdecfa9, 0xf6bb4b60, 0xbebfbc70,
	0x289b7ec6, 0xeaa127fa, 0xd4ef3085, 0x04881d05, 0xd9d4d039, 0xe6db99e5, 0x1fa27cf8, 0xc4ac5665,
	0xf4292244, 0x432aff97, 0xab9423a7, 0xfc93a039, 0x655b59c3, 0x8f0ccc92, 0xffeff47d, 0x85845dd1,
	0x6fa87e4f, 0xfe2ce6e0, 0xa3014314, 0x4e0811a1, 0xf7537e82, 0xbd3af235, 0x2ad7d2bb, 0xeb86d391
};

static const unsigned char MD5_SHIFT[16] = { 7, 12, 17, 22, 5, 9, 14, 20, 4, 11, 16, 23, 6, 10, 15, 21 };

static void md5_block(md5_context *context, const unsigned char *block)
{
	uint32_t words[16];
	uint32_t a = context->state[0], b = context->state[1], c = context->state[2], d = context->state[3];
	int i;
	for (i = 0; i < 16; ++i)
	{
		words[i] = (uint32_t)block[i * 4] | ((uint32_t)block[i * 4 + 1] << 8) | ((uint32_t)block[i * 4 + 2] << 16) | ((uint32_t)block[i * 4 + 3] << 24);
	}
	for (i = 0; i < 64; ++i)
	{
		uint32_t f;
		int g;
		if (i < 16)
		{
			f = (b & c) | (~b & d);
			g = i;
		}
		else if (i < 32)
		{
			f = (d & b) | (~d & c);
			g = (5 * i + 1) % 16;
		}
		else if (i < 48)
		{
			f = b ^ c ^ d;
			g = (3 * i + 5) % 16;
		}
		else
		{
			f = c ^ (b | ~d);
			g = (7 * i) % 16;
		}
		f += a + MD5_K[i] + words[g];
		a = d;
		d = c;
		c = b;
		b += (f << MD5_SHIFT[(i / 16) * 4 + i % 4]) | (f >> (32 - MD5_SHIFT[(i / 16) * 4 + i % 4]));
	}
	context->state[0] += a;
	context->state[1] += b;
	context->state[2] += c;
	context->state[3] += d;
}

static void md5_init(md5_context *context)
{
	context->state[0] = 0x67452301;
	context->state[1] = 0xefcdab89;
	context->state[2] = 0x98badcfe;
	context->state[3] = 0x10325476;
	context->length = 0;
	context->used = 0;
}

static void md5_update(md5_context *context, const unsigned char *data, size_t length)
{
	context->length += length;
	while (length > 0)
	{
		size_t take = 64 - context->used;
		if (take > length)
		{
			take = length;
		}
		memcpy(context->buffer + context->used, data, take);
		context->used += take;
		data += take;
		length -= take;
		if (context->used == 64)
		{
			md5_block(context, context->buffer);
			context->used = 0;
		}
	}
}

static void md5_final(md5_context *context, unsigned char digest[16])
{
	static const unsigned char PADDING[64] = { 0x80 };
	unsigned char bits[8];
	uint64_t bit_length = context->length * 8;
	int i;
	for (i = 0; i < 8; ++i)
	{
		bits[i] = (unsigned char)(bit_length >> (8 * i));
	}
	md5_update(context, PADDING, context->used < 56 ? 56 - context->used : 120 - context->used);
	md5_update(context, bits, 8);
	for (i = 0; i < 16; ++i)
	{
		digest[i] = (unsigned char)(context->state[i / 4] >> (8 * (i % 4)));
	}
}

/* ----- RC4 ----- */

static void arc4(const char *key, unsigned char *data, size_t length)
{
	unsigned char box[256];
	size_t key_length = strlen(key);
	unsigned int i, j = 0;
	size_t n;
	for (i = 0; i < 256; ++i)
	{
		box[i] = (unsigned char)i;
	}
	for (i = 0; i < 256; ++i)
	{
		unsigned char swap = box[i];
		j = (j + box[i] + (unsigned char)key[i % key_length]) & 0xFF;
		box[i] = box[j];
		box[j] = swap;
	}
	i = 0;
	j = 0;
	for (n = 0; n < length; ++n)
	{
		unsigned char swap;
		i = (i + 1) & 0xFF;
		j = (j + box[i]) & 0xFF;
		swap = box[i];
		box[i] = box[j];
		box[j] = swap;
		data[n] ^= box[(box[i] + box[j]) & 0xFF];
	}
}

static int hex_value(char c)
{
	if (c >= '0' && c <= '9')
	{
		return c - '0';
	}
	if (c >= 'A' && c <= 'F')
	{
		return c - 'A' + 10;
	}
	if (c >= 'a' && c <= 'f')
	{
		return c - 'a' + 10;
	}
	return -1;
}

static char *hexify(const unsigned char *data, size_t length, const char *digits)
{
	char *text = malloc(length * 2 + 1);
	size_t n;
	if (text == NULL)
	{
		return NULL;
	}
	for (n = 0; n < length; ++n)
	{
		text[n * 2] = digits[data[n] >> 4];
		text[n * 2 + 1] = digits[data[n] & 0xF];
	}
	text[length * 2] = '\0';
	return text;
}

/* ----- exports ----- */

EXPORT char *_gcapi_arc4_encrypt(const char *key, const char *data)
{
	size_t length;
	unsigned char *bytes;
	char *text;
	if (key == NULL || key[0] == '\0' || data == NULL)
	{
		return NULL;
	}
	length = strlen(data);
	bytes = malloc(length + 1);
	if (bytes == NULL)
	{
		return NULL;
	}
	memcpy(bytes, data, length);
	arc4(key, bytes, length);
	text = hexify(bytes, length, "0123456789ABCDEF");
	free(bytes);
	return text;
}

EXPORT char *_gcapi_arc4_decrypt(const char *key, const char *data)
{
	size_t length, n;
	unsigned char *bytes;
	if (key == NULL || key[0] == '\0' || data == NULL || (strlen(data) & 1) != 0)
	{
		return NULL;
	}
	length = strlen(data) / 2;
	bytes = malloc(length + 1);
	if (bytes == NULL)
	{
		return NULL;
	}
	for (n = 0; n < length; ++n)
	{
		int high = hex_value(data[n * 2]);
		int low = hex_value(data[n * 2 + 1]);
		if (high < 0 || low < 0)
		{
			free(bytes);
			return NULL;
		}
		bytes[n] = (unsigned char)(high << 4 | low);
	}
	arc4(key, bytes, length);
	bytes[length] = '\0';
	return (char *)bytes;
}

EXPORT int _gcapi_arc4_byte_encrypt(const char *key, unsigned char *data, int data_len)
{
	if (key == NULL || key[0] == '\0' || data == NULL || data_len <= 0)
	{
		return 0;
	}
	arc4(key, data, (size_t)data_len);
	return data_len;
}

EXPORT int _gcapi_arc4_byte_decrypt(const char *key, unsigned char *data, int data_len)
{
	return _gcapi_arc4_byte_encrypt(key, data, data_len);
}

EXPORT char *_gcapi_md5_string(const char *str_to_hash)
{
	md5_context context;
	unsigned char digest[16];
	if (str_to_hash == NULL)
	{
		return NULL;
	}
	md5_init(&context);
	md5_update(&context, (const unsigned char *)str_to_hash, strlen(str_to_hash));
	md5_final(&context, digest);
	return hexify(digest, 16, "0123456789abcdef");
}

static int compare_items(const void *left, const void *right)
{
	return strcmp(*(const char *const *)left, *(const char *const *)right);
}

EXPORT char *_gcapi_crypt(const char *key, const char **data, int num_items)
{
	static const char CRYPT_CHARACTERS[] = "./0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
	char salt[16];
	size_t salt_length = 0, key_index = 0;
	const char **sorted;
	md5_context context;
	unsigned char digest[16];
	char *result;
	int characters, i;
	if (key == NULL || (data == NULL && num_items > 0) || num_items < 0)
	{
		return NULL;
	}

	/* the salt: the key's first two characters (UTF-8 sequences), '.' for any missing */
	for (characters = 0; characters < 2; ++characters)
	{
		if (key[key_index] == '\0')
		{
			salt[salt_length++] = '.';
			continue;
		}
		do
		{
			salt[salt_length++] = key[key_index++];
		}
		while (((unsigned char)key[key_index] & 0xC0) == 0x80 && salt_length < sizeof(salt) - 1);
	}

	sorted = malloc(sizeof(char *) * (size_t)(num_items > 0 ? num_items : 1));
	if (sorted == NULL)
	{
		return NULL;
	}
	for (i = 0; i < num_items; ++i)
	{
		sorted[i] = data[i] != NULL ? data[i] : "";
	}
	qsort(sorted, (size_t)num_items, sizeof(char *), compare_items);

	md5_init(&context);
	md5_update(&context, (const unsigned char *)salt, salt_length);
	for (i = 0; i < num_items; ++i)
	{
		md5_update(&context, (const unsigned char *)sorted[i], strlen(sorted[i]));
	}
	md5_final(&context, digest);
	free(sorted);

	result = malloc(salt_length + 11 + 1);
	if (result == NULL)
	{
		return NULL;
	}
	memcpy(result, salt, salt_length);
	for (i = 0; i < 11; ++i)
	{
		result[salt_length + i] = CRYPT_CHARACTERS[digest[i] & 0x3F];
	}
	result[salt_length + 11] = '\0';
	return result;
}
